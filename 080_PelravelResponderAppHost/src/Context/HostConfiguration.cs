/*
 * Builds the program's generic host: settings from appsettings.json beside the program, and the
 * registrations of every part that has joined the build.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Pelravel.Responder.App.Host.Context;

public class HostConfiguration
{
    public IHost CreateHost()
    {
        return Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
            .UseContentRoot(AppContext.BaseDirectory)
            .ConfigureServices(ConfigureServices)
            .Build();
    }

    private static void ConfigureServices(IServiceCollection services)
    {
        services
            .AddUtilInfrastructureComponents()
            .AddLoggingInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddIdentityWindowsInfrastructureComponents()
            .AddApplicationInfoInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddStorageInfrastructureComponents()
            .AddFileSystemStorageInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddCommsWindowsInfrastructureComponents()
            .AddPlatformInfrastructureComponents()
            .AddViewModelInfrastructureComponents()
            .AddViewModelWindowsInfrastructureComponents()
            .AddLocationServicesInfrastructureComponents()
            .AddBiometricsWindowsInfrastructureComponents();
    }
}
