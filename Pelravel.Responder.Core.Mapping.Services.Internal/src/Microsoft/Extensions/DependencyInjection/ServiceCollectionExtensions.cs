/*
 * Registers the mapping services as singletons, plus a typed HTTP client for the config service
 * whose base address comes from the bound settings. Routers, routes, route trackers and location
 * queuers are transient: the parameterized factory builds one per use.
 */
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Internal.Initialization;
using Pelravel.Responder.Core.Mapping.Services.Internal.Layers;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Internal.Offline;
using Pelravel.Responder.Core.Mapping.Services.Internal.Permissions;
using Pelravel.Responder.Core.Mapping.Services.Internal.Resilience;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection RegisterCoreMappingServicesInternal(this IServiceCollection services)
    {
        services.AddSingleton<IStartupAware, ISessionAware, MapInitializer>();

        services.AddOptions<UwmConfigSettings>().BindConfiguration("UwmConfig");
        services.AddHttpClient<IUwmConfigClient, UwmConfigClient>(
                (provider, client) =>
                {
                    UwmConfigSettings options = provider.GetRequiredService<IOptions<UwmConfigSettings>>().Value;
                    // Uri construction throws if BaseUrl is null or not an absolute address, so
                    // bad settings surface when the client is first created.
                    client.BaseAddress = new Uri(options.BaseUrl);
                }
            )
            .ConfigureHttpMessageHandlerBuilder(builder =>
                builder.PrimaryHandler = new HttpClientHandler()
                {
                    AutomaticDecompression = DecompressionMethods.Brotli | DecompressionMethods.GZip,
                    UseCookies = false

                })
            .AddStandardHandlers(configureMessageHandler: false);
        services.AddServiceFactory<IUwmConfigClient>(true);

        // As a singleton, the service keeps its fetched basemap list for the app's lifetime.
        services.AddSingleton<IBasemapService, ISessionAware, BasemapService>();

        services.AddSingleton<IOnlineMapLayerManager, ISessionAware, OnlineMapLayerManager>();
        services.AddSingleton<IOfflineMapManager, ISessionAware, OfflineMapManager>();
        services.AddSingleton<IMapLayersService, ISessionAware, MapLayersService>();
        services.AddSingleton<IMappingPermissions, MappingPermissions>();
        services.AddTransient<IMapResilienceService, MapResilienceService>();

        services.AddSingleton<IMapLocationService, MapLocationService>();
        services.AddSingleton<IMapRouteSimulationService, ISessionAware, MapRouteSimulationService>();
        services.AddTransient<ILocationQueuerService, LocationQueuerService>();
        services.AddTransient<LocationQueuer>();

        services.AddOptions<RoutingSettings>().BindConfiguration("Routing");
        services.AddSingleton<IRouteSolver, RouteSolver>();
        services.AddSingleton<IRoutingService, RoutingService>();
        services.AddTransient<Router>();
        services.AddTransient<ArcGisRoute>();
        services.AddTransient<ArcGisRouteTracker>();
        services.AddTransient<ResponderRouteTracker>();

        return services;
    }
}
