/*
 * Drives turn-by-turn navigation on the map: it starts a route tracker, turns each tracking update
 * into the next maneuver text, route graphics and zoom changes, and tracks whether the location
 * display is auto-panning. Initialize must run first, since it supplies the controller that every
 * other member uses and subscribes to auto-pan changes. StartNavigating hands the tracker to the
 * location data source so the display follows tracker positions. Destroy undoes this, disposes the
 * tracker and resets panning and rotation.
 */
using System;
using Esri.ArcGISRuntime.UI;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Mapping.Services.Properties;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using ArcGIS = Pelravel.Responder.Core.Mapping.ViewModels.ArcGis;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;

public class MapTrackingViewModel : ViewModelBase, IMapTrackingViewModel, IParameterized<MapController>, IDestructible
{
    private readonly IRoutingService _routingService;
    private MapController _controller;
    private IRouteTracker _tracker;
    private MapRouteGraphics _routeGraphic;
    private RouteManeuverViewModel _currentManeuver;
    private bool _isCalculating;
    private bool _isAutoPanning;
    private ActionCommand _endTrackingCommand;
    private ActionCommand _resumeAutoPanningCommand;
    /// <summary>
    /// Once set, later StartNavigating calls return without doing anything.
    /// </summary>
    private bool _isDestroyed;

    public event EventHandler EndTrackingRequested;

    public MapTrackingViewModel(IRoutingService routingService)
    {
        _routingService = routingService;
    }

    #region Public Properties

    public RouteManeuverViewModel CurrentManeuver
    {
        get => _currentManeuver;
        private set => SetProperty(ref _currentManeuver, value);
    }

    public bool IsCalculating
    {
        get => _isCalculating;
        private set => SetProperty(ref _isCalculating, value);
    }

    public bool IsAutoPanning
    {
        get => _isAutoPanning;
        private set => SetProperty(ref _isAutoPanning, value);
    }

    public ActionCommand ResumeAutoPanningCommand =>
        _resumeAutoPanningCommand ??= new ActionCommand(ResumeAutoPanning);

    public ActionCommand EndTrackingCommand =>
        _endTrackingCommand ??= new ActionCommand(EndTracking);

    #endregion

    #region Public Methods

    public void Initialize(MapController controller)
    {
        _controller = controller;
        _controller.MapView.LocationDisplay.AutoPanModeChanged +=
            LocationDisplayOnAutoPanModeChanged;
    }

    public void StartNavigating(IRouter router, MapRouteGraphics graphics)
    {
        if(_isDestroyed) { return; }
        
        // The graphics are stored before subscribing because every tracking update writes route
        // geometry to them.
        _routeGraphic = graphics;
        _controller.MapView.LocationDisplay.AutoPanMode = LocationDisplayAutoPanMode.Navigation;
        // Navigation starts at scale 8000, and UpdateMapZoom later changes it to 6000 when
        // approaching or at the destination.
        _controller.ViewpointControllerInternal.ZoomToScaleAsync(8000);
        _tracker = _routingService.CreateTracker(router);
        _tracker.TrackingStatusChanged += OnTrackingStatusChanged;
        _controller.LocationDisplayControllerInternal.LocationDataSourceInternal
            .StartTracking(_tracker);
    }

    private void OnTrackingStatusChanged(object sender, RouteTrackingEventArgs e)
    {
        var status = e.Status;
        var route = _tracker.Route;

        // Calculating is shown when there is no route yet, when the route has no maneuvers, or
        // when the tracker says it is recalculating.
        IsCalculating = route == null || route.Maneuvers.Count == 0 || status.IsCalculating;

        if (route is { Maneuvers.Count: > 0 })
        {
            // The upcoming maneuver is shown, capped at the last one: with five maneuvers and
            // current index 2 it shows index 3, and at index 4 it stays on 4.
            var i = Math.Min(status.CurrentManeuverIndex + 1, route.Maneuvers.Count-1);
            var maneuver = route.Maneuvers[i];
            
            switch (status.DestinationStatus)
            {
                case RouteDirectionStatus.NotReached:
                case RouteDirectionStatus.Approaching:
                    CurrentManeuver = new RouteManeuverViewModel(maneuver.ManeuverType,
                        maneuver.DirectionText, status.ManeuverProgress.RemainingDistanceMeters);
                    break;
                case RouteDirectionStatus.Reached:
                    var endPoint = route.End?.Name;
                    CurrentManeuver = new RouteManeuverViewModel(
                        RouteDirectionManeuverType.Arrive,
                        endPoint != null
                            ? string.Format(Resources.Map_ArrivedAt, endPoint)
                            : Resources.Map_ArrivedAtDestination,
                        null);
                    break;
                // Other statuses leave the previous maneuver on screen.
                default:
                    break;
            }
        }

        // When no route progress is reported, both geometries are passed as null.
        _routeGraphic.UpdateRouteGeometry(status.RouteProgress?.TraversedGeometry,
            status.RouteProgress?.RemainingGeometry);
        UpdateMapZoom(status.DestinationStatus);
    }

    private void UpdateMapZoom(RouteDirectionStatus destinationStatus){
        switch (destinationStatus)
        {
            case RouteDirectionStatus.NotReached:
                break;
            case RouteDirectionStatus.Approaching:
                _controller.ViewpointControllerInternal.ZoomToScaleAsync(6000);
                break;
            case RouteDirectionStatus.Reached:
                _controller.ViewpointControllerInternal.ZoomToScaleAsync(6000);
                // Stopping tracking on arrival returns the display to raw location updates, while
                // the tracker itself stays subscribed until Destroy.
                _controller.LocationDisplayControllerInternal.LocationDataSourceInternal.StopTracking();
                break;
            default:
                break;
        }
    }

    private void LocationDisplayOnAutoPanModeChanged(object sender, LocationDisplayAutoPanMode e)
    {
        // Any mode other than Navigation counts as not auto-panning, which
        // ResumeAutoPanningCommand lets the user restore.
        IsAutoPanning =
            _controller.MapView.LocationDisplay.AutoPanMode ==
            LocationDisplayAutoPanMode.Navigation;
    }

    public void ResumeAutoPanning()
    {
        _controller.MapView.LocationDisplay.AutoPanMode =
            LocationDisplayAutoPanMode.Navigation;
    }

    public void EndTracking()
    {
        // Only raises the request, and no tracking state changes here.
        EndTrackingRequested?.Invoke(this, EventArgs.Empty);
    }

    public void Destroy()
    {
        _isDestroyed = true;
        
        if (_tracker != null)
        {
            _tracker.TrackingStatusChanged -= OnTrackingStatusChanged;
            _tracker.Dispose();
            _tracker = null;
        }

        _controller.MapView.LocationDisplay.AutoPanModeChanged -=
            LocationDisplayOnAutoPanModeChanged;
        _controller.LocationDisplayControllerInternal.LocationDataSourceInternal
            .StopTracking();
        // Panning is switched off and rotation reset to 0 so the map no longer follows or rotates
        // with the route.
        _controller.MapView.LocationDisplay.AutoPanMode = LocationDisplayAutoPanMode.Off;
        _controller.MapView.SetViewpointRotationAsync(0);
    }

    #endregion
}
