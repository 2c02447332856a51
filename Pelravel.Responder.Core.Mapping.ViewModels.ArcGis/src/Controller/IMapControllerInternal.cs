/*
 * Internal view of the map controller that child controllers receive in Initialize. It adds the
 * map view, its graphics overlays and access to each child controller, so one child can reach
 * another through this parent.
 */
using System;
using Esri.ArcGISRuntime.UI;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

public interface IMapControllerInternal : IMapController
{
    event EventHandler MapViewInitialized;
        
    event EventHandler MapViewDestroyed;
        
    /// <summary>
    /// MapView and GraphicOverlays give access to the view, and the two events above report when
    /// the map view is initialized and when it is destroyed.
    /// </summary>
    IMapViewInternal MapView { get; }
        
    GraphicsOverlayCollection GraphicOverlays { get; }
        
    IMapLocationDisplayControllerInternal LocationDisplayControllerInternal { get; }
        
    IBasemapControllerInternal BasemapControllerInternal { get; }
        
    IMapGraphicsLayerControllerInternal GraphicsLayerControllerInternal { get; }
        
    IMapFeatureLayerControllerInternal FeatureLayerControllerInternal { get; }
        
    IMapViewpointControllerInternal ViewpointControllerInternal { get; }
        
    IMapRoutingControllerInternal RoutingControllerInternal { get; }
}
