/*
 * Adds the Windows comms registrations to the service collection and returns that same collection,
 * so registrations can be chained.
 */
using System.Net.Http;
using Pelravel.Responder.Infrastructure.Comms.Internal.Windows.Connectivity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Windows.HttpFactory;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension {
    /// <summary>
    ///     Adds the Windows network information and the secure primary HTTP handler
    /// </summary>
    public static IServiceCollection AddCommsWindowsInfrastructureComponents(this IServiceCollection services) {
        // The network information service is also registered as IStartupAware, so it takes part in
        // startup.
        services.AddSingleton<INetworkInfoService, IStartupAware, NetworkInfoService>();
        // Code that needs HTTP message handlers resolves IFactory<HttpMessageHandler> and gets
        // them from the singleton SecureHttpMessageHandlerFactory.
        services.AddSingleton<IFactory<HttpMessageHandler>, SecureHttpMessageHandlerFactory>();
        return services;
    }
}
