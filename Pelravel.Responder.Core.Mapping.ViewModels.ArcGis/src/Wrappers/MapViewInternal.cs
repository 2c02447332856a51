/*
 * Lets view models identify graphics, move the viewpoint, read mouse map locations and handle
 * taps, viewpoint changes and right clicks without holding the MapView. Every call forwards to the
 * view. The location display wrapper is built once in the constructor, and Destroy detaches the
 * map, the overlays and the bindings at teardown.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;

public class MapViewInternal : IMapViewInternal, IDestructible
{
    private readonly MapView _mapView;

    /// <summary>
    /// Add and remove go straight to the MapView event, so handlers see the MapView as sender and
    /// no subscription is stored here.
    /// </summary>
    public event EventHandler<GeoViewInputEventArgs> GeoViewTapped
    {
        add => _mapView.GeoViewTapped += value;
        remove => _mapView.GeoViewTapped -= value;
    }
    
    public event EventHandler ViewpointChanged
    {
        add => _mapView.ViewpointChanged += value;
        remove => _mapView.ViewpointChanged -= value;
    }

    public event MouseButtonEventHandler MouseRightButtonDown
    {
        add => _mapView.MouseRightButtonDown += value;
        remove => _mapView.MouseRightButtonDown -= value;
    }
    
    public IMapLocationDisplayInternal LocationDisplay { get; }    
    
    public async Task<IdentifyGraphicsOverlayResultInternal> IdentifyGraphicsOverlayAsync(GraphicsOverlay overlay, Point point, double tolerance, bool returnPopupsOnly, int maxResults)
    {
        IdentifyGraphicsOverlayResult result = await _mapView.IdentifyGraphicsOverlayAsync(overlay, point, tolerance, returnPopupsOnly, maxResults);

        return new IdentifyGraphicsOverlayResultInternal(result);
    }

    public void SetViewpoint(Viewpoint vp) => _mapView.SetViewpoint(vp);

    public Task SetViewpointAsync(Viewpoint vp) => _mapView.SetViewpointAsync(vp);

    public Task SetViewpointGeometryAsync(Geometry geometry, double padding) => _mapView.SetViewpointGeometryAsync(geometry, padding);

    public Task<bool> SetViewpointScaleAsync(double scale) => _mapView.SetViewpointScaleAsync(scale);

    public Task<bool> SetViewpointRotationAsync(double angleDegrees) => _mapView.SetViewpointRotationAsync(angleDegrees);

    public Viewpoint? GetCurrentViewpoint(ViewpointType viewpointType) => _mapView.GetCurrentViewpoint(viewpointType);

    public void CancelSetViewpointOperations() => _mapView.CancelSetViewpointOperations();

    /// <summary>
    /// The position is measured relative to the map view itself, because ScreenToLocation works in
    /// view coordinates rather than window coordinates.
    /// </summary>
    public GeoCoordinate? GetMouseLocation(MouseButtonEventArgs e) => _mapView.ScreenToLocation(e.GetPosition(_mapView)).ToGeoCoordinate();

    public MapViewInternal(MapView mapView)
    {
        _mapView = mapView;

        // Built once, so every read of LocationDisplay returns the same wrapper.
        LocationDisplay = new MapLocationDisplayInternal(_mapView.LocationDisplay);
    }

    /// <summary>
    /// Clearing the map, the overlays and all bindings lets the control drop the objects it
    /// referenced once the view is torn down.
    /// </summary>
    public void Destroy()
    {
        _mapView.Map = null;
        _mapView.GraphicsOverlays = null;
        BindingOperations.ClearAllBindings(_mapView);
    }
}
