/*
 * Creates an OIDC browser for a given browser type preference.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

public interface IOidcBrowserFactory
{
    IOidcBrowser Create(BrowserType browserType);
}
