/*
 * Registers the program's global app services: start-up and shut-down (the shut-down service also
 * receives the host), the startup log, the streaming connection request and the app scale, which
 * follows the session.
 */
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Internal.Global.LifeCycle;
using Pelravel.Responder.App.Services.Internal.Global.Logging;
using Pelravel.Responder.App.Services.Internal.Global.Streaming;
using Pelravel.Responder.App.Services.Internal.Global.UI;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Scaling;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddAppServiceComponents(this IServiceCollection services)
    {
        services.AddSingleton<IStartupService, StartupService>();
        services.AddSingleton<IShutdownService, IHostAware, ShutdownService>();
        services.AddSingleton<IStartupLogWriter, StartupLogWriter>();
        services.AddSingleton<IConnectionRequestFactory, ConnectionRequestFactory>();
        services.AddSingleton<AppScaleViewModel>();
        services.AddSingleton<IAppScaleManager, ISessionAware, AppScaleManager>();
        return services;
    }
}
