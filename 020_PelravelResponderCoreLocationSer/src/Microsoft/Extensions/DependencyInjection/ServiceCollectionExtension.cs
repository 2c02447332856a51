using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.LocationServices.Internal.Context;
using Pelravel.Responder.Core.LocationServices.Internal.Distribution;
using Pelravel.Responder.Core.LocationServices.Internal.Geofence;
using Pelravel.Responder.Core.LocationServices.Internal.Policy;
using Pelravel.Responder.Core.LocationServices.Internal.Send;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Location.Band;
using Pelravel.Responder.Infrastructure.LocationServices.Location.Device;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IConfigurationBuilder AddLocationSettings(this IConfigurationBuilder builder)
    {
        builder.AddJsonSubFile("configuration/location.json", false);
        return builder;
    }

    public static IServiceCollection AddLocationService(this IServiceCollection services, IConfiguration configuration)
    {
         services.AddTransient<IGeofenceChecker, GeofenceChecker>();

         services.AddSingleton<IUriCollectionProvider, ConfigurationUriCollectionProvider>(
             sp => new ConfigurationUriCollectionProvider(
                 sp.GetRequiredService<ILogger<ConfigurationUriCollectionProvider>>(),
                 configuration.GetSection<LocationSettings>(settings => settings.BaseUrl)));

         services.AddSingleton<ISendLocationStateCache, SendLocationStateCache>();
         services.AddSingleton<IContinuousLocationSenderConfiguration, ContinuousLocationSenderConfiguration>();

        try
        {
            services.AddTransient<ILocationSendService, LocationSendService>();
            services.AddTransient<ILocationPolicyHandler, LocationPolicyHandler>();


            services.AddDistributionTransient<IDistributionChangeProcessor, LocationPolicyDistributionChangeProcessor>();

            services.AddPlatformSpecificLocationService(configuration);
            services.AddPlatformSpecificGeofenceService();

            services.AddPlatformSpecificContinuousLocationSettings();
            services.AddFakeLocationService(configuration);
        }
        catch  { }

        return services;
    }
}
