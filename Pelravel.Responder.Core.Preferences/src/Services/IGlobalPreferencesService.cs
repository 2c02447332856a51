/*
 * Gets and sets the global login browser type and camera address.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Preferences.Services
{
    public interface IGlobalPreferencesService
    {
        BrowserType LoginBrowserType { get; set; }

        string CameraUrl { get; set; }
    }
}
