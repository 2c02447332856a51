/*
 * Tells whether sign-in may use the browser inside the app: it may when the login browser
 * preference is the internal one.
 */
using Pelravel.Responder.Core.Login.Browser;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;

namespace Pelravel.Responder.Core.Login.Internal.Browser;

public class BrowserInfoService(IGlobalPreferencesService globalPreferencesService) : IBrowserInfoService
{
    public bool IsInlineBrowserAvailable => globalPreferencesService.LoginBrowserType == BrowserType.Internal;
}
