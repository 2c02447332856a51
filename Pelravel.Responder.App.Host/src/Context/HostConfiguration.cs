/*
 * Builds the program's generic host: settings from appsettings.json beside the program, and the
 * registrations of every part that has joined the build.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.ViewModels.Global.Context;
using Pelravel.Responder.Core.Logging.Internal.Upload.Context;

namespace Pelravel.Responder.App.Host.Context;

/// <summary>
/// Builds the generic host in two layers. CreateHostBuilder starts from the default builder, sets
/// its content root to the program's base directory and adds every registration that needs no WPF
/// types. CreateHost takes that builder, adds the WPF-loading registrations on top and builds it. A
/// caller can take CreateHostBuilder's result and build it without ever running the WPF
/// registrations.
/// </summary>
public class HostConfiguration
{
    /// <summary>
    /// Build runs both ConfigureServices callbacks in the order they were added, so the WPF
    /// registrations are applied after the shared ones.
    /// </summary>
    public IHost CreateHost()
    {
        return CreateHostBuilder()
            .ConfigureServices(ConfigureWpfServices)
            .Build();
    }

    /// <summary>
    /// The host with every registration but those that load WPF types when they run.
    /// </summary>
    public IHostBuilder CreateHostBuilder()
    {
        // UseContentRoot sets the content root to AppContext.BaseDirectory, the folder of the
        // program, rather than the current working directory. The default builder's
        // appsettings.json is then found there, whatever folder the program is started from.
        return Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
            .UseContentRoot(AppContext.BaseDirectory)
            .ConfigureServices(ConfigureServices);
    }

    private static void ConfigureServices(IServiceCollection services)
    {
        services
            .AddUtilInfrastructureComponents()
            .AddLoggingInfrastructureComponents()
            .AddSerilogComponents()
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
            .AddLocationServicesInfrastructureComponents()
            .AddBiometricsWindowsInfrastructureComponents()
            .AddPreferencesComponents()
            .AddGatewayClientsComponents()
            .AddDistributionComponents()
            .AddConfigurationComponents()
            .RegisterCoreMappingServicesInternal()
            .AddMapViewModelComponents()
            .AddMapViewModelArcGisComponents()
            .AddMediaComponents()
            .AddLogUploadComponents()
            .AddLoginComponents()
            .AddLoginViewModelComponents()
            .AddCameraServiceComponents()
            .AddDataModelComponents()
            .AddDataModelViewModelComponents()
            .AddLocationServicesComponents()
            .AddAppServiceComponents()
            .AddSearchServiceComponents()
            .AddBoloServiceComponents()
            .AddCadServiceComponents()
            .AddRecordsServiceComponents()
            .AddAppViewModelComponents()
            .AddCameraViewModelComponents()
            .AddBoloViewModelComponents()
            .AddSearchViewModelComponents()
            .AddCadViewModelComponents()
            .AddRecordsViewModelComponents()
            .AddPreferencesViewModelComponents();

        services.AddIdentityModelOidc();
    }

    /// <summary>
    /// The registrations that load WPF types when they run.
    /// </summary>
    private static void ConfigureWpfServices(IServiceCollection services)
    {
        // These registrations stay out of CreateHostBuilder, so a host built from that builder
        // alone never runs them.
        services
            .AddViewModelWindowsInfrastructureComponents()
            .AddMediaWindowsComponents()
            .AddAppViewComponents();
    }
}
