/*
 * Read-only view of a user's display, audio, printer and grouping preferences, with the enums for
 * nav bar placement and login browser choice.
 */
namespace Pelravel.Responder.Core.Preferences.Models
{
    public interface IPreferences
    {
        bool IsLightMode { get; }

        NavBarPosition Position { get; }

        double ApplicationScale { get; }

        string PrinterName { get; }

        bool IsAudioMuted { get; }

        bool IsWorkspaceGroupingToggled { get; }

        bool IsSearchGroupingToggled { get; }
    }

    public enum NavBarPosition
    {
        Right,
        Left,
        Top
    }

    public enum BrowserType
    {
        Internal,
        External,
        Unspecified
    }
}
