using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Http.Resilience;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Polly;

namespace Pelravel.Responder.Infrastructure.Comms.Http;

/// <summary>
/// Interface for configuring resilience policies.
/// </summary>
public interface IResilienceConfigurator
{
    /// <summary>
    /// Adds retry logic to the resilience pipeline builder.
    /// </summary>
    /// <param name="builder">The resilience pipeline builder.</param>
    /// <returns>The updated resilience pipeline builder.</returns>
    ResiliencePipelineBuilder<HttpResponseMessage> AddRetry(ResiliencePipelineBuilder<HttpResponseMessage> builder);
}
