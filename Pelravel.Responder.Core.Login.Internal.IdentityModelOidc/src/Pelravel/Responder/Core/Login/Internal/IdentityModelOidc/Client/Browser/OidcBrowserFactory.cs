/*
 * Creates the sign-in browser for a browser type: the user's default browser for External, and
 * otherwise (Internal, or Unspecified, which the stored preference normally replaces first) a
 * window of the program holding a WebView2 browser.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;

public class OidcBrowserFactory : IOidcBrowserFactory
{
    private readonly IUiDispatchService _uiDispatchService;

    public OidcBrowserFactory(IUiDispatchService uiDispatchService)
    {
        _uiDispatchService = uiDispatchService;
    }

    public IOidcBrowser Create(BrowserType browserType)
    {
        return browserType == BrowserType.External
            ? new ExternalOidcBrowser()
            : new InternalOidcBrowser(_uiDispatchService);
    }
}
