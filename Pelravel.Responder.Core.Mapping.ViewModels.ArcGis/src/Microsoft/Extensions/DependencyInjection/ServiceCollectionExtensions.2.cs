/*
 * Registers the ArcGIS map view-model components with the dependency injection container.
 * Interfaces such as IMapContext, IMapController, the basemap provider and factory, and the layer
 * factory are bound to their concrete classes; the controllers, actions, view models and context
 * menu are registered as their own types. All of these registrations are transient, and the same
 * collection is returned so that calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddMapViewModelArcGisComponents(this IServiceCollection services)
        {
            // Transient lifetime means each resolution builds a new instance, so two consumers
            // asking for IMapContext through these registrations do not get the same object.
            services.AddTransient<IMapContext, MapContext>();
            services.AddTransient<IMapController, MapController>();
            
            // Registered by concrete type only, so consumers must ask for these classes directly
            // rather than through an interface.
            services.AddTransient<MapGraphicsLayerController>();
            services.AddTransient<MapFeatureLayerController>();
            services.AddTransient<MapFeatureLayerAction>();
            
            services.AddTransient<MapRoutingController>();
            services.AddTransient<MapRoutingViewModel>();
            services.AddTransient<MapRoutingAction>();
            services.AddTransient<MapTrackingViewModel>();
            
            services.AddTransient<MapViewpointController>();
            services.AddTransient<MapLocationDisplayController>();
            services.AddTransient<MapContextMenu>();

            services.AddTransient<BasemapController>();
            services.AddTransient<IBasemapProvider, BasemapProvider>();
            services.AddTransient<IBasemapFactory, BasemapFactory>();
            services.AddTransient<ILayerFactory, LayerFactory>();
            // Returning the same collection lets a host chain further registrations after this
            // call.
            return services;
        }
    }    
}
