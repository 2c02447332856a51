/*
 * Snapshot of the global login browser type and camera URL, written on each save and read back at
 * load.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public class SavedGlobalPreferences : IGlobalPreferences
    {
        public BrowserType LoginBrowserType { get; set; }
        public string CameraUrl { get; set; }
    }
}
