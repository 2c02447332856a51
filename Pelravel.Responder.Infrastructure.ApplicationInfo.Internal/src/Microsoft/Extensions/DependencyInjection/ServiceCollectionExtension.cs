/*
 * Registers the application information services: release details bound from the ApplicationInfo
 * settings, the installed package, the installation id kept in global storage, and the update
 * service, which checks for updates at startup through its own HTTP client.
 */
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Context;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Update;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddApplicationInfoInfrastructureComponents(this IServiceCollection services)
    {
        services.AddOptions<ApplicationInfoSettings>().BindConfiguration("ApplicationInfo");
        services.AddSingleton<IPackageSource, PackageSource>();
        services.AddSingleton<IApplicationInfo, ApplicationInfo>();
        services.AddSingleton<IAppInstallInfoRepository, AppInstallInfoRepository>();
        services.AddSingleton<IAppInstallInfoService, IGlobalStorageComponent, AppInstallInfoService>();
        // The typed client makes UpdateService transient; the singleton forwarding keeps one
        // instance behind both of its interfaces.
        services.AddHttpClient<UpdateService>();
        services.AddInterfaceToSingleton<IUpdateService, UpdateService>();
        services.AddSingleton<IStartupAware>(provider => (IStartupAware)provider.GetRequiredService<IUpdateService>());
        return services;
    }
}
