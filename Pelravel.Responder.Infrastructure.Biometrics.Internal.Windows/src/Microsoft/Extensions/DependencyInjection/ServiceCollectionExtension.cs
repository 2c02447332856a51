/*
 * Registers the Windows Hello biometrics service, which checks its availability at startup.
 */
using Pelravel.Responder.Infrastructure.Biometrics.Internal.Windows.Services;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddBiometricsWindowsInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<IBiometricsService, IStartupAware, BiometricsService>();
        return services;
    }
}
