/*
 * Adapts the application's OIDC browser abstraction to IdentityModel's IBrowser contract. It opens
 * the start URL in the wrapped browser with a new redirect handler, then awaits that handler's
 * result. Cancellation becomes a Timeout result and any other exception becomes an UnknownError
 * result carrying the message, so InvokeAsync reports failures as results instead of throwing.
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
            // A new handler for each call, because its completion source can complete only once.
            var responseHandler = new IdentityModelRedirectHandler();
            _browser.Open(new Uri(options.StartUrl), responseHandler);

            return await responseHandler.WaitForAuthenticationAsync(cancellationToken);
        }
        catch (OperationCanceledException)
        {
            return new BrowserResult
            {
                ResultType = BrowserResultType.Timeout
            };
        }
        catch (Exception exception)
        {
            return new BrowserResult
            {
                ResultType = BrowserResultType.UnknownError,
                Error = exception.Message
            };
        }
    }
}
