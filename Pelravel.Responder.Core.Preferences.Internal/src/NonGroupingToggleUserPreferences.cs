using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Preferences.Internal
{
    public class NonGroupingToggleUserPreferences
    {
        public bool IsLightMode { get; set; }
        public NavBarPosition Position { get; set; }
        public string PrinterName { get; set; }
        public double ApplicationScale { get; set; }
        public bool IsAudioMuted { get; set; }
    }
}
