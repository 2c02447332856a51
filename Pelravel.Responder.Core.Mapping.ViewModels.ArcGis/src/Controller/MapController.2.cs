/*
 * Owns the ArcGIS Map, its loader, a graphics overlay collection and the child controllers for
 * location display, basemaps, viewpoint, feature layers, graphics layers, routing and the context
 * menu, each created through the parameterized factory with this controller as its parameter. When
 * a MapView attaches, the map and overlays are bound to it, load monitoring starts and
 * MapViewInitialized is raised; detaching reverses these steps and raises MapViewDestroyed. Public
 * properties expose children by interface, while internal ones give code in this assembly their
 * concrete types. Destroy tears down the loader, the resilience service and most child
 * controllers.
 */
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Toolkit.UI;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

public class MapController : GeoViewController, IMapController, IDestructible
{
    private readonly ILogger<MapController> _logger;
    private readonly IMapResilienceService _mapResilienceService;
    private MapView _mapView;
    /// <summary>
    /// Created once and handed to each attached view, so its contents persist across detach and
    /// reattach.
    /// </summary>
    private readonly GraphicsOverlayCollection _graphicOverlays;
    private readonly MapLocationDisplayController _locationDisplayController;
    private readonly BasemapController _basemapController;
    private readonly MapViewpointController _viewpointController;
    private readonly MapFeatureLayerController _featureLayerController;
    private readonly MapGraphicsLayerController _graphicsLayerController;
    private readonly MapRoutingController _routingController;
    private readonly MapContextMenu _contextMenu;

    public event EventHandler MapViewInitialized;
    public event EventHandler MapViewDestroyed;
    
    public MapController(
        ILogger<MapController> logger,
        IMapResilienceService mapResilienceService,
        IParameterizedFactory parameterizedFactory)
    {
        // MaxScale 500 stops zooming in beyond 1:500. Map, MapLoader and the overlay collection
        // are assigned before any child is created, so a child reading them during setup finds
        // them set.
        Map = new Map { MaxScale = 500 }; 
        MapLoader = new MapLoader(Map);

        _logger = logger;
        _mapResilienceService = mapResilienceService;
        _graphicOverlays = new();
        
        _locationDisplayController = parameterizedFactory.Create<MapLocationDisplayController, MapController>(this);
        _basemapController = parameterizedFactory.Create<BasemapController, MapController>(this);
        _viewpointController = parameterizedFactory.Create<MapViewpointController, MapController>(this);
        _featureLayerController = parameterizedFactory.Create<MapFeatureLayerController, MapController>(this);
        _graphicsLayerController = parameterizedFactory.Create<MapGraphicsLayerController, MapController>(this);
        _routingController = parameterizedFactory.Create<MapRoutingController, MapController>(this);
        _contextMenu = parameterizedFactory.Create<MapContextMenu, MapController>(this);
    }

    public Map Map { get; }
    public IMapLoader MapLoader { get; }
    /// <summary>
    /// Null while no MapView is attached.
    /// </summary>
    internal MapView MapView => _mapView;
    internal GraphicsOverlayCollection GraphicOverlays => _graphicOverlays;
    internal MapLocationDisplayController LocationDisplayControllerInternal => _locationDisplayController;
    public IMapLocationDisplayController LocationDisplayController => _locationDisplayController;
    public IMapViewpointController ViewpointController => _viewpointController;
    public IBasemapController BasemapController => _basemapController;
    internal BasemapController BasemapControllerInternal => _basemapController;
    internal MapViewpointController ViewpointControllerInternal => _viewpointController;
    public IMapFeatureLayerController FeatureLayerController => _featureLayerController;
    internal MapFeatureLayerController FeatureLayerControllerInternal => _featureLayerController;
    public IMapGraphicsLayerController GraphicsLayerController => _graphicsLayerController;
    internal MapGraphicsLayerController GraphicsLayerControllerInternal => _graphicsLayerController;
    public IMapRoutingController RoutingController => _routingController;
    internal MapRoutingController RoutingControllerInternal => _routingController;
    public MenuItemViewModel ContextMenu  => _contextMenu;
    internal MapContextMenu ContextMenuInternal => _contextMenu;

    protected override void OnGeoViewAttached(GeoView geoView)
    {
        base.OnGeoViewAttached(geoView);

        // A geo view that is not a MapView yields null here, so nothing is bound and no event
        // fires.
        _mapView = geoView as MapView;
        if (_mapView != null)
        {
            _logger.LogInformation("Mapping: Map view attached");
            // A transparent selection color hides the view's built-in highlight of selected
            // features.
            _mapView.SelectionProperties = new SelectionProperties(System.Drawing.Color.Transparent);
            _mapView.Map = Map;
            _mapView.GraphicsOverlays = _graphicOverlays;
            // Monitoring starts only once the map is on the view, and MapViewInitialized is raised
            // last so handlers see a fully bound view.
            _mapResilienceService.StartMonitoring(MapLoader);
            MapViewInitialized?.Invoke(this, EventArgs.Empty);
        }
    }

    protected override void OnGeoViewDetached(GeoView geoView)
    {
        base.OnGeoViewDetached(geoView);
        
        // Acts only if a MapView was bound, so detaching another view type does nothing here.
        if (_mapView != null)
        {
            _logger.LogInformation("Mapping: Map view detached");
            _mapResilienceService.StopMonitoring();
            // The map and overlays are taken off the view but kept by this controller, ready for
            // the next attach.
            _mapView.Map = null;
            _mapView.GraphicsOverlays = null;
            _mapView = null;
            // Raised after _mapView is cleared, so handlers already see no view.
            MapViewDestroyed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The loader and resilience service are destroyed only if they implement IDestructible; the
    /// child controllers' Destroy calls follow, e.g. BasemapController's removes its mode-change
    /// handler.
    /// </summary>
    public void Destroy()
    {
        (MapLoader as IDestructible)?.Destroy();
        (_mapResilienceService as IDestructible)?.Destroy();
        _featureLayerController?.Destroy();
        _graphicsLayerController?.Destroy();
        _routingController?.Destroy();
        _basemapController?.Destroy();
        _locationDisplayController?.Destroy();
        _viewpointController?.Destroy();
        _logger.LogInformation("Mapping: Map controller destroyed");
    }
}
