/*
 * Registers the ArcGIS-backed map controllers, view models, basemap and layer factories, the
 * context menu and the actions with dependency injection. Every registration is transient, so each
 * resolution builds a new object. Each interface maps to exactly one concrete type, so callers get the ArcGIS
 * implementations without referencing them.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using MapController = Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller.MapController;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddMapViewModelArcGisComponents(
        this IServiceCollection services)
    {
        // Because the lifetime is transient, two services that each inject IMapContext get
        // separate instances rather than a shared one.
        services.AddTransient<IMapContext, MapContext>();
        services.AddTransient<IMapControllerInternal, MapController>();
        services.AddTransient<IMapGraphicsLayerControllerInternal, MapGraphicsLayerController>();
        services.AddTransient<IMapFeatureLayerControllerInternal, MapFeatureLayerController>();
        services.AddTransient<IMapRoutingControllerInternal, MapRoutingController>();
        services.AddTransient<IMapRoutingViewModelInternal, MapRoutingViewModel>();
        services.AddTransient<IMapTrackingViewModelInternal, MapTrackingViewModel>();
        services.AddTransient<IMapViewpointControllerInternal, MapViewpointController>();
        services.AddTransient<IMapLocationDisplayControllerInternal, MapLocationDisplayController>();
        services.AddTransient<IBasemapControllerInternal, BasemapController>();
        services.AddTransient<IMapActionControllerInternal, MapActionController>();
        services.AddTransient<IBasemapProvider, BasemapProvider>();
        services.AddTransient<IBasemapFactory, BasemapFactory>();
        services.AddTransient<ILayerFactory, LayerFactory>();
        // Registered by its concrete type, so it is resolved as MapContextMenu itself and not
        // through an interface.
        services.AddTransient<MapContextMenu>();
        // The feature layer and routing actions are made by their controllers, also by concrete type.
        services.AddTransient<MapFeatureLayerAction>();
        services.AddTransient<MapRoutingAction>();

        // Returning the same collection lets further registrations be chained.
        return services;
    }
}
