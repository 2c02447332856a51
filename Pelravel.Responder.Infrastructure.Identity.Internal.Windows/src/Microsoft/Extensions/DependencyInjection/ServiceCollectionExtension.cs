/*
 * Binds HostInfoSettings to the "HostInfo" configuration section and registers HostInfoService as
 * the single IHostInfoService. It returns the same collection so that registration calls can be
 * chained.
 */
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.Internal.Windows.HostInfo;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddIdentityWindowsInfrastructureComponents(this IServiceCollection services)
    {
        services.AddOptions<HostInfoSettings>().BindConfiguration("HostInfo");
        services.AddSingleton<IHostInfoService, HostInfoService>();
        return services;
    }
}
