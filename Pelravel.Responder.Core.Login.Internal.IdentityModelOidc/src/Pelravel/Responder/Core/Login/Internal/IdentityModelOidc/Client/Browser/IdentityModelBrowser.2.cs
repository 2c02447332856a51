/*
 * Adapts the app's IOidcBrowser to the IBrowser interface that IdentityModel's OidcClient calls
 * during login. It opens the start URL together with a fresh redirect handler and then waits on
 * that handler for the browser result. It turns failures into result values rather than
 * exceptions: cancellation becomes UserCancel, and any other exception becomes UnknownError
 * carrying the exception message.
 */
using IdentityModel.OidcClient.Browser;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;

public class IdentityModelBrowser : IBrowser
{
    private readonly IOidcBrowser _browser;

    public IdentityModelBrowser(IOidcBrowser browser)
    {
        _browser = browser;
    }

    public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken)
    {
        try
        {
            // Each call gets its own handler, so a wait from an earlier login never answers this
            // one.
            var redirectHandler = new IdentityModelRedirectHandler();
            _browser.Open(new Uri(options.StartUrl), redirectHandler);
            var result = await redirectHandler.WaitForAuthenticationAsync(cancellationToken);
            return result;
        }
        catch (OperationCanceledException)
        {
            // A cancelled wait is reported as a user cancel, so OidcClient receives a result
            // instead of an exception.
            return new BrowserResult { ResultType = BrowserResultType.UserCancel };
        }
        catch (Exception ex)
        {
            var result = new BrowserResult { ResultType = BrowserResultType.UnknownError };
            result.Error = ex.Message;
            return result;
        }
    }
}
