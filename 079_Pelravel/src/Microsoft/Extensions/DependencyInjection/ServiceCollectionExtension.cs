using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Internal.Windows.Device;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddIdentityWindowsInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<IDeviceService, HostnameDeviceService>();
        return services;
    }
}
