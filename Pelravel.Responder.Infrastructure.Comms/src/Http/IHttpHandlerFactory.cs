using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;

namespace Pelravel.Responder.Infrastructure.Comms.Http;

/// <summary>
/// Factory interface for creating HTTP message handlers.
/// </summary>
public interface IHttpHandlerFactory
{
    /// <summary>
    /// Gets the resilience configurator used for configuring resilience pipelines.
    /// </summary>
    /// <returns>The resilience configurator.</returns>
    IResilienceConfigurator GetResilienceConfigurator();

    /// <summary>
    /// Creates a handler to update communication status after requests are processed.
    /// </summary>
    /// <param name="updateOption">The update option: Always, OnlyIfSuccess or Never.</param>
    /// <returns>The handler.</returns>
    DelegatingHandler CreateCommsStatusHandler(UpdateCommsStatusOption updateOption);

    /// <summary>
    /// Creates an authentication handler.
    /// </summary>
    /// <returns>The handler.</returns>
    DelegatingHandler CreateAuthenticationHandler();

    /// <summary>
    /// Creates a logging handler with the specified logging option.
    /// </summary>
    /// <param name="loggingOption">The logging option.</param>
    /// <returns>The handler.</returns>
    DelegatingHandler CreateLoggingHandler(HttpLoggingOption loggingOption);

    /// <summary>
    /// Creates a trace logging handler.
    /// </summary>
    /// <returns>The handler.</returns>
    DelegatingHandler CreateTraceLoggingHandler();

    /// <summary>
    /// Creates a handler to add a request ID to the HTTP request headers.
    /// </summary>
    /// <returns>The handler.</returns>
    DelegatingHandler CreateRequestIdHandler();

    /// <summary>
    /// Creates a handler that fails requests while the connection validator reports no connection.
    /// </summary>
    /// <returns>The handler.</returns>
    DelegatingHandler CreateConnectionStatusDevToolHandler();
}
