/*
 * Adds a retry strategy to an HTTP resilience pipeline. It retries on HttpRequestException or on a
 * 408, 500, 502, 503 or 504 response, starting from a jittered 1 second delay.
 */
using System.Net;
using Microsoft.Extensions.Http.Resilience;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Polly;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http;

public class ResilienceConfigurator : IResilienceConfigurator
{
    private readonly HttpStatusCode[] _httpStatusCodesWorthRetrying =
    {
        // -- timeout
        HttpStatusCode.RequestTimeout, // 408

        // -- transient remote server errors
        HttpStatusCode.InternalServerError, // 500
        HttpStatusCode.BadGateway, // 502
        HttpStatusCode.ServiceUnavailable, // 503
        HttpStatusCode.GatewayTimeout // 504
    };

    private readonly TimeSpan _initialDelay = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Two retries means at most three attempts per request.
    /// </summary>
    private readonly int _retryCount = 2;

    public ResiliencePipelineBuilder<HttpResponseMessage> AddRetry(
        ResiliencePipelineBuilder<HttpResponseMessage> builder)
    {
        return builder.AddRetry(CreateRetryOptions());
    }

    private HttpRetryStrategyOptions CreateRetryOptions()
    {
        return new HttpRetryStrategyOptions
        {
            ShouldHandle = new PredicateBuilder<HttpResponseMessage>()
                                 .Handle<HttpRequestException>()
                                 .HandleResult(ShouldRetryResponse),
            Delay = _initialDelay,
            MaxRetryAttempts = _retryCount,
            UseJitter = true, // Adds a random factor to the delay
        };
    }

    private bool ShouldRetryResponse(HttpResponseMessage response)
    {
        return !response.IsSuccessStatusCode && _httpStatusCodesWorthRetrying.Contains(response.StatusCode);
    }
}
