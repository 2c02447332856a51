/*
 * Builds the delegating handlers for HTTP client pipelines by resolving each handler type from the
 * service provider, and exposes the shared resilience configurator. Where a handler takes an
 * option, the option is set on the resolved instance before it is returned, so callers receive a
 * handler that is already configured.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;
using HttpLoggingOption = Pelravel.Responder.Infrastructure.Comms.Http.HttpLoggingOption;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http;

public class HttpHandlerFactory : IHttpHandlerFactory
{
    private readonly IServiceProvider _serviceProvider;
    private readonly IResilienceConfigurator _retryConfiguration;

    public HttpHandlerFactory(
        IServiceProvider serviceProvider,
        IResilienceConfigurator retryConfiguration)
    {
        _serviceProvider = serviceProvider;
        _retryConfiguration = retryConfiguration;
    }

    /// <summary>
    /// Returns the injected instance, not a new one on each call.
    /// </summary>
    public IResilienceConfigurator GetResilienceConfigurator()
    {
        return _retryConfiguration;
    }

    /// <summary>
    /// UpdateOption is assigned after resolution, and the handler reads it on every SendAsync.
    /// </summary>
    public DelegatingHandler CreateCommsStatusHandler(UpdateCommsStatusOption updateOption)
    {
        var handler = Create<CommsStatusDelegatingHttpHandler>();

        handler.UpdateOption = updateOption;

        return handler;
    }

    public DelegatingHandler CreateAuthenticationHandler()
    {
        return Create<AccessTokenDelegatingHttpHandler>();
    }

    public DelegatingHandler CreateLoggingHandler(HttpLoggingOption loggingOption)
    {
        var handler = Create<LoggingDelegatingHttpHandler>();

        handler.LoggingOption = loggingOption;

        return handler;
    }

    public DelegatingHandler CreateTraceLoggingHandler()
    {
        return Create<TraceLoggingDelegatingHttpHandler>();
    }

    public DelegatingHandler CreateRequestIdHandler()
    {
        return Create<RequestIdDelegatingHttpHandler>();
    }

    public DelegatingHandler CreateConnectionStatusDevToolHandler()
    {
        return Create<ConnectionStatusDevToolDelegatingHttpHandler>();
    }

    /// <summary>
    /// GetRequiredService throws InvalidOperationException if the handler type is not registered,
    /// so every handler created here must be in the container.
    /// </summary>
    private T Create<T>() where T : DelegatingHandler
    {
        return _serviceProvider.GetRequiredService<T>();
    }
}
