/*
 * Registers the core location part: the settings of the "Location" section (the location client's
 * base address), the GIS address search, verification and lookup, and the location policy: its
 * repository, the service that sends location updates on the stream, the policy service that turns
 * the policy into a location subscription (one instance for logout, shutdown, the distribution
 * processor and the session), the processor of the policies the server distributes, and the
 * service that picks the location source from the agency's spec when a session loads.
 */
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.LocationServices.Internal.Context;
using Pelravel.Responder.Core.LocationServices.Internal.Distribution;
using Pelravel.Responder.Core.LocationServices.Internal.Gis;
using Pelravel.Responder.Core.LocationServices.Internal.Policy;
using Pelravel.Responder.Core.LocationServices.Internal.Provisioning;
using Pelravel.Responder.Core.LocationServices.Internal.Repository;
using Pelravel.Responder.Core.LocationServices.Internal.Send;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Core.LocationServices.Provisioning;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddLocationServicesComponents(this IServiceCollection services)
    {
        services.AddOptions<LocationSettings>().BindConfiguration("Location");
        services.AddBaseAddressConfig<ILocationClient, LocationSettings>(settings => settings.BaseUrl);

        services.AddTransient<IGisService, GisService>();
        services.AddTransient<IGisServiceAddressSearch, GisServiceAddressSearch>();
        services.AddTransient<IGisServiceAddressVerification, GisServiceAddressVerification>();

        services.AddSingleton<ILocationPolicyRepository, LocationPolicyRepository>();
        services.AddSingleton<ILocationSendService, ILocationPolicyUpdatable, LocationSendService>();
        services.AddSingleton<ILocationPolicyService, ILocationPolicyHandler, ISessionAware, LocationPolicyService>();
        services.AddTransient<IDistributionChangeProcessor, LocationPolicyDistributionChangeProcessor>();
        services.AddSingleton<ILocationProvisioningService, ISessionAware, LocationProvisioningService>();

        return services;
    }
}
