/*
 * Registers the configuration part: the Spec, CodeTable, SerialNumbers and DeviceSetup settings,
 * which give the base addresses of the spec, code-table, serial-number and device set-up clients;
 * the spec service (stored spec read at load, download through the spec manifest), its print
 * items and the features read from it; the code tables, the serial-number pools and their update
 * task, and the device id. The spec and code-table services, the serial numbers and the device
 * load with the session, and the code tables and serial numbers count towards server
 * provisioning. The spec and code-table changes that the server pushes reach their distribution
 * processors.
 */
using Pelravel.Responder.Core.Configuration.Internal.CodeTables;
using Pelravel.Responder.Core.Configuration.Internal.CodeTables.Distribution;
using Pelravel.Responder.Core.Configuration.Internal.CodeTables.Repository;
using Pelravel.Responder.Core.Configuration.Internal.Context;
using Pelravel.Responder.Core.Configuration.Internal.Device;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Repository;
using Pelravel.Responder.Core.Configuration.Internal.Spec;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Comms;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Distribution;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Repository;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.CodeTables;
using Pelravel.Responder.Core.GatewayClients.Generated.DeviceSetup;
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Pelravel.Responder.Core.GatewayClients.Spec;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddConfigurationComponents(this IServiceCollection services)
    {
        services.AddOptions<SpecSettings>().BindConfiguration("Spec");
        services.AddOptions<CodeTableSettings>().BindConfiguration("CodeTable");
        services.AddOptions<SerialNumbersSettings>().BindConfiguration("SerialNumbers");
        services.AddOptions<DeviceSetupSettings>().BindConfiguration("DeviceSetup");
        services.AddBaseAddressConfig<ISpecClient, SpecSettings>(settings => settings.BaseUrl);
        services.AddBaseAddressConfig<ICodeTablesClient, CodeTableSettings>(settings => settings.BaseUrl);
        services.AddBaseAddressConfig<ISerialNumbersClient, SerialNumbersSettings>(settings => settings.BaseUrl);
        services.AddBaseAddressConfig<IDeviceSetupClient, DeviceSetupSettings>(settings => settings.BaseUrl);

        services.AddSingleton<IAgencySpecRepository, AgencySpecRepository>();
        services.AddSingleton<IPrintItemRepository, IStorageRepository, PrintItemRepository>();
        services.AddSingleton<IAgencySpecDownloader, AgencySpecDownloader>();
        services.AddSingleton<ISpecService, ISessionAware, SpecService>();
        services.AddSingleton<ISpecFeatures, SpecFeatures>();
        services.AddSingleton<IFeatureService, FeatureService>();
        services.AddSingleton<IFeatureShortcutService, ISessionAware, FeatureShortcutService>();

        services.AddSingleton<ICodeTableRepository, CodeTableRepository>();
        services.AddSingleton<ICodeTableService, IServerProvisioningComponent, ISessionAware, CodeTableService>();

        services.AddSingleton<ISerialNumberBatchRepository, SerialNumberBatchRepository>();
        services.AddTransient<ISerialNumbersUpdatePendingTask, SerialNumbersUpdatePendingTask>();
        services.AddSingleton<ISerialNumbersService, IServerProvisioningComponent, ISessionAware, SerialNumbersService>();

        services.AddSingleton<IDeviceRepository, DeviceRepository>();
        services.AddSingleton<IDeviceService, ISessionAware, DeviceService>();

        services.AddSingleton<IDistributionChangeProcessor, SpecDistributionChangeProcessor>();
        services.AddSingleton<IDistributionChangeProcessor, CodeTablesDistributionChangeProcessor>();
        return services;
    }
}
