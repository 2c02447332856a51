/*
 * Adds the user's bearer access token to outgoing requests and, after a 401, retries once with
 * tokens read again. Each attempt reads tokens from IUserTokensSource. A real 401 calls
 * NotifyAuthenticationFailure on those tokens. Null or invalid tokens produce a local 401 that
 * never reaches the inner handler.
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
    private readonly ILogger<AccessTokenDelegatingHttpHandler> _logger;
    private readonly IUserTokensSource _tokensSource;

    public AccessTokenDelegatingHttpHandler(
        ILogger<AccessTokenDelegatingHttpHandler> logger,
        IUserTokensSource tokensSource)
    {
        _logger = logger;
        _tokensSource = tokensSource;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        var response = await SendWithAccessTokenAsync(request, false, cancellationToken);

        // Trace: an invalid token gives a local 401, so the retry reads tokens again and, if they
        // are now valid, sends the request for real. The second attempt's result is returned
        // whatever its status, so there is never a third try.
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            // access token might have expired, but maybe we can
            // refresh it and retry
            response.Dispose();
            return await SendWithAccessTokenAsync(request, true, cancellationToken);
        }

        return response;
    }

    private async Task<HttpResponseMessage> SendWithAccessTokenAsync(HttpRequestMessage request,
        bool isRetry,
        CancellationToken cancellationToken)
    {
        var tokens = await _tokensSource.GetTokens(cancellationToken);
        using var _ = _logger.NewScope(s => s.UserTokens(tokens).AddProperty("tokenIsRetry", isRetry), true);

        HttpResponseMessage responseMessage;

        // The property pattern also rejects null tokens, sending them to the local 401 branch.
        if (tokens is { IsAccessValid: true })
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokens.AccessToken);

            responseMessage = await base.SendAsync(request, cancellationToken);

            if (responseMessage.StatusCode == HttpStatusCode.Unauthorized)
            {
                _logger.LogWarning("Received authentication failure for access token: {tokenCorrelationId}, retry: {tokenIsRetry}",
                    tokens.CorrelationId,
                    isRetry);

                // This runs on both attempts; the retry flag only goes to the log.
                tokens.NotifyAuthenticationFailure();
            }
        }
        else
        {
            _logger.LogWarning("Access token invalid: returning dummy 401 without sending");
            responseMessage = new HttpResponseMessage(HttpStatusCode.Unauthorized);
        }

        return responseMessage;
    }
}
