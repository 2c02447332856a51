/*
 * Registers the location service and the sources it switches between: the Windows geolocator, NMEA
 * over UDP decoded by the Iot.Device parser or by the ArcGIS data source, and the demo source. The
 * Iot.Device source is registered last as INmeaLocationSource, so that a single
 * INmeaLocationSource resolves to it. Subscriptions come from one factory; each media capture gets
 * its own recorder.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Internal.Subscription;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddLocationServicesInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<ILocationService, IRequiredComponent, IStartupAware, IShutdownAware, LocationService>();
        services.AddSingleton<ILocationSourceInternal, IOsLocationSource, WindowsLocationSource>();
        services.AddSingleton<ILocationSourceInternal, INmeaLocationSource, ArcGisNmeaUdpLocationSource>();
        services.AddSingleton<ILocationSourceInternal, INmeaLocationSource, IotNmeaUdpLocationSource>();
        services.AddSingleton<ILocationSourceInternal, IDemoLocationSource, DemoLocationSource>();
        services.AddSingleton<ILocationSubscriptionFactory, LocationSubscriptionFactory>();
        services.AddTransient<ILocationServiceRecorder, LocationServiceRecorder>();
        return services;
    }
}
