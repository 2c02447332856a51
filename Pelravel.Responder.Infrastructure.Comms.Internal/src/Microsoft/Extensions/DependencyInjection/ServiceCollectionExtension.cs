/*
 * Registers the Comms infrastructure services with the dependency injection container. One public
 * entry point calls per-area registration helpers, and each helper returns the same collection so
 * the calls chain. The factory, the resilience configurator, the connection validator and the
 * base-address source are singletons shared for the container's life. Each delegating HTTP handler
 * is transient, so every HTTP pipeline built from the container gets its own handler instance.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Context;
using Pelravel.Responder.Infrastructure.Comms.Internal.Http;
using Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;
using Pelravel.Responder.Infrastructure.Comms.Internal.Poller;
using Pelravel.Responder.Infrastructure.Comms.Internal.Status;
using Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets;
using Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets.WebSocket;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static partial class ServiceCollectionExtension
{
    /// <summary>
    ///     Adds the Comms infrastructure components
    /// </summary>
    public static IServiceCollection AddCommsInfrastructureComponents(this IServiceCollection services)
    {
        services.AddCommsStatusComponents();
        services.AddHttpHandlerComponents();
        services.AddWebSocketComponents();
        services.AddBaseAddressComponents();
        return services;
    }

    /// <summary>
    ///     Adds the comms status manager, its connectivity poller and the store of the disconnect time
    /// </summary>
    private static IServiceCollection AddCommsStatusComponents(this IServiceCollection services)
    {
        services.AddOptions<CommsStatusSettings>().BindConfiguration("CommsStatus");
        services.AddSingleton<ICommsStatusManager, ISessionAware, IShutdownAware, CommsStatusManager>();
        services.AddSingleton<ICommsStatusPoller, BackoffCommsStatusPoller>();
        services.AddSingleton<ICommsStatusDisconnectInfoRepository, CommsStatusDisconnectInfoRepository>();
        return services;
    }

    /// <summary>
    ///     Adds the web socket service, its address taken from the WebSocket settings, and a new socket per connect
    /// </summary>
    private static IServiceCollection AddWebSocketComponents(this IServiceCollection services)
    {
        services.AddOptions<WebSocketSettings>().BindConfiguration("WebSocket");
        services.AddBaseAddressConfig<IClientWebSocketService, WebSocketSettings>(settings => settings.Url);
        services.AddSingleton<IClientWebSocketService, IClientWebSocketStateService, IShutdownAware, ClientWebSocketService>();
        services.AddTransientWithServiceFactory<IClientWebSocket, ClientWebSocketAdapter>();
        return services;
    }

    /// <summary>
    ///     Adds the Comms infrastructure http handlers
    /// </summary>
    private static IServiceCollection AddHttpHandlerComponents(this IServiceCollection services)
    {
        services.AddSingleton<IHttpHandlerFactory, HttpHandlerFactory>();
        services.AddSingleton<IResilienceConfigurator, ResilienceConfigurator>();

        services.AddSingleton<ConnectionValidator>();

        // Transient because a DelegatingHandler instance can sit in only one handler chain, and
        // its inner handler cannot be replaced after first use.
        services.AddTransient<CommsStatusDelegatingHttpHandler>();
        services.AddTransient<LoggingDelegatingHttpHandler>();
        services.AddTransient<TraceLoggingDelegatingHttpHandler>();
        services.AddTransient<AccessTokenDelegatingHttpHandler>();
        services.AddTransient<RequestIdDelegatingHttpHandler>();
        services.AddTransient<ConnectionStatusDevToolDelegatingHttpHandler>();
        return services;
    }

    /// <summary>
    /// Registers a single shared lookup; ClientWebSocketService resolves it to find the address it
    /// connects to.
    /// </summary>
    private static IServiceCollection AddBaseAddressComponents(this IServiceCollection services)
    {
        services.AddSingleton<IBaseAddressSource, BaseAddressSource>();
        return services;
    }
}
