/*
 * Registers the CAD services: the settings of the "Cad" section (the CAD client's base address and
 * the runner of the subscription task), the stores of the CAD data on this machine, the
 * repository of the session, incident and unit models with the context its models share, the
 * client calls, the pending responses, provisioning, active plans, identity and coded values, the
 * session service with the current unit's updates, incident creation, status and availability,
 * the incident folders, the forms and their factories, the master entity converters, and the
 * processors of the CAD changes the server distributes and streams.
 */
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Context;
using Pelravel.Responder.App.Services.Internal.Cad.Distribution;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Internal.Cad.Repositories;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Binds the "Cad" configuration section to CadSettings and points the generated ICadClient at that
/// section's BaseUrl. It then registers the CAD stores, client wrappers, services, model
/// repository, entity converters, form factories and distribution change processors. Most types are
/// singletons, and many list more than one interface, pairing a public contract with an internal,
/// handler or ISessionAware one. The converters and processors are registered as transients.
/// Nothing is built here: the container creates each instance when it is first requested, and the
/// collection is returned so further registrations can be chained.
/// </summary>
public static class CadServiceCollectionExtension
{
    /// <summary>
    /// A second call on the same collection would append the six processors again, so an
    /// IEnumerable&lt;IDistributionChangeProcessor&gt; would hold each one twice.
    /// </summary>
    public static IServiceCollection AddCadServiceComponents(this IServiceCollection services)
    {
        // The section is read when the options are first resolved, not here; a missing "Cad"
        // section leaves CadSettings at its defaults.
        services.AddOptions<CadSettings>().BindConfiguration("Cad");
        // The ! only silences the nullable warning and checks nothing at run time, so settings
        // without a BaseUrl still hand null to AddBaseAddressConfig.
        services.AddBaseAddressConfig<ICadClient, CadSettings>(settings => settings.BaseUrl!);

        // Nine singleton stores of CAD data on this machine, one per kind, from provisioning and
        // session down to unit locations.
        services.AddSingleton<ICadProvisioningRepository, CadProvisioningRepository>();
        services.AddSingleton<ICadSessionRepository, CadSessionRepository>();
        services.AddSingleton<ICadActivePlansRepository, CadActivePlansRepository>();
        services.AddSingleton<ICadIncidentRepository, CadIncidentRepository>();
        services.AddSingleton<ICadUnitRepository, CadUnitRepository>();
        services.AddSingleton<ICadIncidentCommentsRepository, CadIncidentCommentsRepository>();
        services.AddSingleton<ICadPremiseHazardRepository, CadPremiseHazardRepository>();
        services.AddSingleton<ICadPreviousIncidentsRepository, CadPreviousIncidentsRepository>();
        services.AddSingleton<ICadUnitLocationRepository, CadUnitLocationRepository>();

        services.AddSingleton<ISimpleCadClient, SimpleCadClient>();
        services.AddSingleton<ICadResponsesService, IDownloadCadHandler, CadResponsesService>();
        services.AddSingleton<ICadIdentityService, CadIdentityService>();
        services.AddSingleton<ICadCodedValueSource, IInternalCadCodedValueSource, CadCodedValueSource>();
        // CadProvisioningService fills three roles: the public service, its internal side and an
        // IServerProvisioningComponent.
        services.AddSingleton<ICadProvisioningService, ICadProvisioningServiceInternal, IServerProvisioningComponent, CadProvisioningService>();
        services.AddSingleton<ICadActivePlansService, ICadActivePlansServiceInternal, CadActivePlansService>();
        // Besides CadSubscriptions, ISessionAware is also listed for CadRepository, the current
        // unit, incident creation, status, streaming and incident folder services, and
        // VehicleFormFactory.
        services.AddSingleton<ICadSubscriptions, ISessionAware, CadSubscriptions>();
        services.AddSingleton<IIncidentNotificationService, IIncidentNotificationServiceInternal, IncidentNotificationService>();

        // The three converters are transient and registered through a parameterized factory, each
        // paired with one incident model type: involved person, involved vehicle or the incident
        // itself.
        services.AddTransientWithParameterizedServiceFactory<PersonCadMasterEntityConverter, ICadIncidentInvolvedPerson>();
        services.AddTransientWithParameterizedServiceFactory<VehicleCadMasterEntityConverter, ICadIncidentInvolvedVehicle>();
        services.AddTransientWithParameterizedServiceFactory<IncidentCadMasterEntityConverter, ICadIncident>();
        services.AddSingleton<ICadMasterEntityConverterFactory, CadMasterEntityConverterFactory>();

        services.AddSingleton<ICadContextInternal, CadContext>();
        // CadRepository lists four interfaces; ICadModelReferenceServiceInternal is one of them,
        // and the next line adds a lazy registration for that same interface.
        services.AddSingleton<ICadRepository, ICadModelReferenceServiceInternal, ICadUpdateHandler, ISessionAware, CadRepository>();
        services.AddLazy<ICadModelReferenceServiceInternal, ICadModelReferenceServiceInternal>();

        services.AddSingleton<ICadService, ICadServiceInternal, CadService>();
        // ICadService is the only service in this method that also gets a service factory.
        services.AddServiceFactory<ICadService>(true);
        services.AddSingleton<ICurrentUnitUpdateService, ISessionAware, CurrentUnitUpdateService>();
        services.AddSingleton<ICadIncidentCreationService, ISessionAware, CadIncidentCreationService>();
        services.AddSingleton<ICadStatusService, ISessionAware, CadStatusService>();
        services.AddSingleton<ICadStreamingService, ISessionAware, CadStreamingService>();
        services.AddSingleton<ICadAvailabilityService, CadAvailabilityService>();
        services.AddSingleton<IIncidentFolderService, ISessionAware, IncidentFolderService>();

        // Form side of CAD: a shared form context, a jurisdiction field provider, one factory per
        // form kind from book-on to unit status, and CadFormFactory; of these, only
        // VehicleFormFactory also lists ISessionAware.
        services.AddSingleton<ICadFormContextInternal, CadFormContext>();
        services.AddSingleton<ICadJurisdictionManualFieldProvider, CadJurisdictionManualFieldProvider>();
        services.AddSingleton<ICadBookOnFormFactory, CadBookOnFormFactory>();
        services.AddSingleton<IAddressFormFactoryInternal, AddressFormFactory>();
        services.AddSingleton<IVehicleFormFactoryInternal, ISessionAware, VehicleFormFactory>();
        services.AddSingleton<IPersonFormFactoryInternal, PersonFormFactory>();
        services.AddSingleton<IIncidentFormFactoryInternal, IncidentFormFactory>();
        services.AddSingleton<IUnitStatusFormFactoryInternal, UnitStatusFormFactory>();
        services.AddSingleton<ICadFormFactory, CadFormFactory>();

        // The container keeps every registration of this service type, so an
        // IEnumerable<IDistributionChangeProcessor> yields all six in registration order, along
        // with the records and search processors, while a request for a single processor returns
        // only the last one registered.
        services.AddTransient<IDistributionChangeProcessor, CadCurrentSessionDistributionChangeProcessor>();
        services.AddTransient<IDistributionChangeProcessor, CadProvisioningDistributionChangeProcessor>();
        services.AddTransient<IDistributionChangeProcessor, CadActivePlansDistributionChangeProcessor>();
        services.AddTransient<IDistributionChangeProcessor, CadErrorDistributionChangeProcessor>();
        services.AddTransient<IDistributionChangeProcessor, CadSuccessDistributionChangeProcessor>();
        services.AddTransient<IDistributionChangeProcessor, CadIgnorableDistributionChangeProcessor>();
        return services;
    }
}
