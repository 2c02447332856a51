/*
 * Attaches a bearer access token to each outgoing request and, when the server refuses it with
 * 401, sends the same request once more with freshly fetched tokens. SendAsync drives at most two
 * attempts through SendWithAccessTokenAsync, whose retry flag only feeds the log scope and
 * warning. When the token source has no valid access token, nothing is sent and a locally built
 * 401 is returned, which also counts as a refusal and triggers the single retry.
 */
using System.Net;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

public class AccessTokenDelegatingHttpHandler : DelegatingHandler
{
    public AccessTokenDelegatingHttpHandler(
        ILogger<AccessTokenDelegatingHttpHandler> logger,
        IUserTokensSource tokensSource)
    {
        _logger = logger;
        _tokensSource = tokensSource;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        var response = await SendWithAccessTokenAsync(request, false, cancellationToken);

        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            // The first response is disposed before the retry so its content is released. The
            // second response is returned whatever its status, so a request is never sent more
            // than twice.
            response.Dispose();
            response = await SendWithAccessTokenAsync(request, true, cancellationToken);
        }

        return response;
    }

    private async Task<HttpResponseMessage> SendWithAccessTokenAsync(
        HttpRequestMessage request,
        bool isRetry,
        CancellationToken cancellationToken)
    {
        var tokens = await _tokensSource.GetTokens(cancellationToken);

        using var _ = _logger.NewScope(s => s.UserTokens(tokens).AddProperty("tokenIsRetry", isRetry));

        // The property pattern also rejects a null tokens object, so null is handled like an
        // invalid token.
        if (tokens is { IsAccessValid: true })
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokens.AccessToken);
            var response = await base.SendAsync(request, cancellationToken);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                _logger.LogWarning("Received authentication failure for access token: {tokenCorrelationId}, retry: {tokenIsRetry}",
                    tokens.CorrelationId, isRetry);
                // The tokens object is notified before SendAsync fetches tokens again for the
                // retry.
                tokens.NotifyAuthenticationFailure();
            }

            return response;
        }

        _logger.LogWarning("Access token invalid: returning dummy 401 without sending");
        // A 401 built here, rather than an exception, lets the caller take the same retry path as
        // for a real refusal.
        return new HttpResponseMessage(HttpStatusCode.Unauthorized);
    }

    private readonly ILogger<AccessTokenDelegatingHttpHandler> _logger;
    private readonly IUserTokensSource _tokensSource;
}
