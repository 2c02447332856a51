/*
 * Owns one Web Mercator map, its loader and graphics overlays, and creates the child controllers
 * and the context menu, each given this controller so they share its state. When the toolkit
 * attaches a map view, the map and overlays are pushed into it, load monitoring starts and
 * MapViewInitialized fires so child controllers pick up the view. Detaching reverses these steps
 * and fires MapViewDestroyed. Destroy releases the loader, the monitoring service, every child and
 * the view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Toolkit.UI;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Core.Mapping.ViewModels.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

/// <summary>
/// Controller to manage the integration of ArcGis maps at a UI level
/// </summary>
public class MapController : GeoViewController, IMapControllerInternal
{
    private readonly ILogger<MapController> _logger;
    private readonly IMapResilienceService _mapResilienceService;
    private IMapViewInternal? _mapView;
    /// <summary>
    /// The same collection is assigned to every attached view, so graphics added before or between
    /// views carry over to the next one.
    /// </summary>
    private readonly GraphicsOverlayCollection _graphicOverlays = new();
    private readonly IMapLocationDisplayControllerInternal _locationDisplayController;
    private readonly IBasemapControllerInternal _basemapController;
    private readonly IMapViewpointControllerInternal _viewpointController;
    private readonly IMapFeatureLayerControllerInternal _featureLayerController;
    private readonly IMapGraphicsLayerControllerInternal _graphicsLayerController;
    private readonly IMapRoutingControllerInternal _routingController;
    private readonly IMapActionControllerInternal _actionController;
    private readonly MapContextMenu _contextMenu;

    /// <summary>
    /// Controller to manage the integration of ArcGis maps at a UI level
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="mapResilienceService"></param>
    /// <param name="parameterizedFactory"></param>
    public MapController(ILogger<MapController> logger, IMapResilienceService mapResilienceService, IParameterizedFactory parameterizedFactory)
    {
        // MaxScale of 500 stops zooming in past a scale of 1:500. Map and MapLoader are assigned
        // before any child is created because each child receives this instance during creation
        // and may read them. Children created later are still null while earlier ones are built.
        Map = new Map(SpatialReferences.WebMercator) { MaxScale = ViewpointConstants.MaxScale };
        MapLoader = new MapLoader(Map);
        _logger = logger;
        _mapResilienceService = mapResilienceService;
        _locationDisplayController = parameterizedFactory.Create<IMapLocationDisplayControllerInternal, IMapControllerInternal>(this);
        _basemapController = parameterizedFactory.Create<IBasemapControllerInternal, IMapControllerInternal>(this);
        _viewpointController = parameterizedFactory.Create<IMapViewpointControllerInternal, IMapControllerInternal>(this);
        _featureLayerController = parameterizedFactory.Create<IMapFeatureLayerControllerInternal, IMapControllerInternal>(this);
        _graphicsLayerController = parameterizedFactory.Create<IMapGraphicsLayerControllerInternal, IMapControllerInternal>(this);
        _routingController = parameterizedFactory.Create<IMapRoutingControllerInternal, IMapControllerInternal>(this);
        _actionController = parameterizedFactory.Create<IMapActionControllerInternal, IMapControllerInternal>(this);
        _contextMenu = parameterizedFactory.Create<MapContextMenu, IMapControllerInternal>(this);
    }

    public Map Map { get; }
    public IMapLoader MapLoader { get; }
    public IMapViewInternal? MapView => _mapView;
    public GraphicsOverlayCollection GraphicOverlays => _graphicOverlays;
    public IMapLocationDisplayControllerInternal LocationDisplayControllerInternal => _locationDisplayController;
    /// <summary>
    /// Each public and internal property pair returns the same instance through a narrower and a
    /// wider interface.
    /// </summary>
    public IMapLocationDisplayController LocationDisplayController => _locationDisplayController;
    public IMapViewpointController ViewpointController => _viewpointController;
    public IBasemapController BasemapController => _basemapController;
    public IBasemapControllerInternal BasemapControllerInternal => _basemapController;
    public IMapViewpointControllerInternal ViewpointControllerInternal => _viewpointController;
    public IMapFeatureLayerController FeatureLayerController => _featureLayerController;
    public IMapFeatureLayerControllerInternal FeatureLayerControllerInternal => _featureLayerController;
    public IMapGraphicsLayerController GraphicsLayerController => _graphicsLayerController;
    public IMapGraphicsLayerControllerInternal GraphicsLayerControllerInternal => _graphicsLayerController;
    public IMapRoutingController RoutingController => _routingController;
    public IMapRoutingControllerInternal RoutingControllerInternal => _routingController;
    public IMapActionController ActionController => _actionController;
    public MenuItemViewModel? ContextMenu => _contextMenu;

    /// <summary>
    /// Raised only after _mapView is set and monitoring has started, because BaseChildController
    /// subscribers copy MapView in response.
    /// </summary>
    public event EventHandler? MapViewInitialized;
    public event EventHandler? MapViewDestroyed;

    public event PropertyChangedEventHandler? PropertyChanged;

    protected override void OnGeoViewAttached(GeoView geoView)
    {
        base.OnGeoViewAttached(geoView);

        // Other geo view types are ignored, so the map events fire only for a MapView.
        if (geoView is MapView newView)
        {
            _logger.LogInformation("Mapping: Map view attached");

            // A transparent selection colour hides the runtime's own selection highlight.
            newView.SelectionProperties = new SelectionProperties(Color.Transparent);
            newView.Map = Map;
            newView.GraphicsOverlays = _graphicOverlays;
            // The wrapper is created only after the view holds the map and overlays, so
            // subscribers get a fully wired view.
            _mapView = new MapViewInternal(newView);

            _mapResilienceService.StartMonitoring(MapLoader);

            MapViewInitialized?.Invoke(this, EventArgs.Empty);
        }
    }

    protected override void OnGeoViewDetached(GeoView geoView)
    {
        base.OnGeoViewDetached(geoView);

        // The guard is on _mapView rather than the detached view, so a non-map view detaching or a
        // repeated detach does nothing.
        if (_mapView != null)
        {
            _logger.LogInformation("Mapping: Map view detached");

            // Monitoring stops before the wrapper is destroyed and the event fires, which is the
            // attach sequence in reverse.
            _mapResilienceService.StopMonitoring();
            
            _mapView.Destroy();
            _mapView = null;
            
            MapViewDestroyed?.Invoke(this, EventArgs.Empty);
        }
    }
    
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null!)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public void Destroy()
    {
        // Null-conditional calls tolerate missing parts. The loader and monitoring stop first,
        // then each child, the menu and the view. No MapViewDestroyed event is raised here, so
        // children run their destroyed hooks through their own Destroy.
        MapLoader?.Destroy();
        _mapResilienceService?.Destroy();
        _featureLayerController?.Destroy();
        _graphicsLayerController?.Destroy();
        _routingController?.Destroy();
        _basemapController?.Destroy();
        _locationDisplayController?.Destroy();
        _viewpointController?.Destroy();
        _actionController?.Destroy();
        _contextMenu?.Destroy();
        _mapView?.Destroy();
        _logger.LogInformation("Mapping: Map controller destroyed");
    }
}
