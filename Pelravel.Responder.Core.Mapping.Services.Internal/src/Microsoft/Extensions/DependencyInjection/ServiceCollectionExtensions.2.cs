/*
 * Registers the mapping services in the dependency-injection container and configures the named
 * HTTP client keyed by UwmConfigClientFactory.BeUwmConfig. Lifetimes differ by service. The state,
 * basemap, layer, routing and ArcGIS services are singletons. The location, messaging, map-ready
 * and draggable services are scoped, and the location queuer is transient. UwmConfigSettings are
 * bound from configuration, and the named client reads its base address from those settings when
 * it is created.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.Mapping.Services.Activation;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Activation;
using Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Internal.Layers;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Internal.MapReady;
using Pelravel.Responder.Core.Mapping.Services.Internal.Messaging;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.MapReady;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis;
using Pelravel.Responder.Core.Mapping;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Options;
using Pelravel.Forms.Responder.Util;
using Pelravel.Forms.Responder.ViewModels.Base;
using Pelravel.Responder.Aware.Internal.Generated;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Extends the concrete ServiceCollection rather than IServiceCollection, and returns the same
    /// collection so calls can be chained.
    /// </summary>
    public static IServiceCollection RegisterMappingServices(this ServiceCollection services, IConfigurationManager configuration)
    {
        // Internal services
        services.AddHttpClient();
        // The factory ignores the provider and constructs LocationProvider with TimeSpan.Zero, so
        // its constructor takes nothing from the container.
        services.AddScoped<ILocationProvider, LocationProvider>(_ => new LocationProvider(TimeSpan.Zero));
        services.AddTransient<ILocationQueuerService, LocationQueuerService>();
        services.AddScoped<IFactory<IUwmConfigClient>, UwmConfigClientFactory>();
        services.AddSingleton<IStateService, StateService>();
        services.AddSingleton<IBasemapService, BasemapService>();
        services.AddScoped<IMapMessagingService, MapMessagingService>();
        services.AddScoped<IMapMessageProcessor, ViewpointSynchronizationMessageProcessor>();
        services.AddSingleton<IActiveShapeService, ActiveShapeService>();
        services.AddSingleton<IMapLayersService, MapLayersService>();
        services.AddSingleton<IRoutingService, RoutingService>();
        services.AddScoped<IMapReadyService, MapReadyService>();
        services.AddScoped<IMapReadyHandlerFactory, MapReadyHandlerFactory>();
        // These instances are created at registration time, and the container hands out that
        // single object for its whole lifetime.
        services.AddSingleton(new ArcGisMapApiKey());
        // Open generic registration: each closed IAnalyticsService<T> resolves to its own
        // singleton AnalyticsService<T> per type argument.
        services.AddSingleton(typeof(IAnalyticsService<>), typeof(AnalyticsService<>));
        services.AddSingleton(new ArcGisRasterDataStorage());
        services.AddSingleton(new ArcGisVectorDataStorage());
        services.AddSingleton<IArcGisRasterService, ArcGisRasterService>();
        services.AddSingleton<IArcGisFeatureServerService, ArcGisFeatureServerService>();
        services.AddScoped<IDraggableMediator, DraggableMediator>();
        // Binds the configuration section to UwmConfigSettings, so IOptions<UwmConfigSettings>
        // resolves with values from that section.
        services.Configure<UwmConfigSettings>(configuration.GetSection(UwmConfigSettings.SectionName));
        services.AddHttpClient(UwmConfigClientFactory.BeUwmConfig).ConfigureHttpClient(
            (provider, client) =>
            {
                // This lambda runs when the named client is created, not at registration, so
                // missing settings only surface on first use.
                var settings = provider.GetRequiredService<IOptions<UwmConfigSettings>>();
                // A null BaseUrl throws, and the message names the section together with the
                // BaseUrl property.
                var baseUrl = settings.Value.BaseUrl
                ?? throw new Exception($"Missing {UwmConfigSettings.SectionName}.{Nameof<UwmConfigSettings>.Prop(s => s.BaseUrl)} configuration");
                // Uri(string) requires an absolute URI, so a relative or malformed value throws
                // UriFormatException here.
                client.BaseAddress = new Uri(baseUrl);
            });

        return services;
    }
}
