/*
 * Turns the sign-in browser's callbacks into the BrowserResult that IdentityModel's OIDC client
 * awaits, using one TaskCompletionSource. Success gives the response's query string, cancellation
 * gives a UserCancel result, an error faults the task, and a cancelled token cancels it. Each of
 * these uses a Try method, so only the first outcome counts and later calls are ignored.
 */
using IdentityModel.OidcClient.Browser;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;

public class IdentityModelRedirectHandler : IOidcRedirectHandler
{
    private readonly TaskCompletionSource<BrowserResult> _resultSource = new();

    public async Task<BrowserResult> WaitForAuthenticationAsync(CancellationToken cancellationToken)
    {
        cancellationToken.Register(() =>
        {
            _resultSource.TrySetCanceled();
        });
        // If the token was already cancelled, the registered callback has already cancelled the
        // source, and this throws before any wait.
        cancellationToken.ThrowIfCancellationRequested();

        return await _resultSource.Task;
    }

    public IOidcResponse CreateResponse(Uri redirectUri)
    {
        return new OidcResponse(redirectUri);
    }

    public IOidcResponse CreateResponse(string redirectQueryParameters)
    {
        return new OidcResponse(redirectQueryParameters);
    }

    public void AuthenticationComplete(IOidcResponse response)
    {
        var result = new BrowserResult
        {
            ResultType = BrowserResultType.Success,
            Response = response.QueryString,
        };
        _resultSource.TrySetResult(result);
    }

    public void AuthenticationError(Exception ex)
    {
        _resultSource.TrySetException(ex);
    }

    public void AuthenticationCancelled()
    {
        var result = new BrowserResult { ResultType = BrowserResultType.UserCancel };
        _resultSource.TrySetResult(result);
    }
}
