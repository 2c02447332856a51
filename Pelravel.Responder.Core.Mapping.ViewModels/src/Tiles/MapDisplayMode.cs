namespace Pelravel.Responder.Core.Mapping.ViewModels.Tiles;

/// <summary>
/// Map display mode, where the display can be a light display (white by default) or a dark display (black by default), or neutral.
/// </summary>
public enum MapDisplayMode
{
    /// <summary>
    /// Neutral mode.
    /// </summary>
    None,

    /// <summary>
    /// Light display mode (white by default).
    /// </summary>
    Light,

    /// <summary>
    /// Dark display mode (black by default).
    /// </summary>
    Dark,
}
