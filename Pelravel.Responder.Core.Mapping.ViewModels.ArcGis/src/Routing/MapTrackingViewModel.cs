/*
 * Drives turn-by-turn navigation on the map. StartNavigating puts the location display into
 * navigation auto-pan, zooms in, creates a route tracker from the routing service and hands that
 * tracker to the location display. Each tracking status then refreshes the calculating flag, the
 * next maneuver shown to the user, the traversed and remaining route graphics and the zoom, and
 * tracking stops on arrival. IsAutoPanning follows the controller's auto-pan mode through its
 * change event, so it drops when the view leaves navigation mode, and ResumeAutoPanningCommand
 * turns it back on. Initialize must run before any other call, because every path uses the
 * controller.
 */
using System;
using System.Windows.Input;
using Esri.ArcGISRuntime.UI;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Properties;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
    public class MapTrackingViewModel : BaseLoggingViewModel,
        IMapTrackingViewModelInternal
    {
        private readonly IRoutingService _routingService;
        private IMapControllerInternal _controller;
        private RouteManeuverViewModel _currentManeuver;
        private ActionCommandBase _endTrackingCommand;
        private bool _isAutoPanning;
        private bool _isCalculating;
        /// <summary>
        /// Set by Destroy so that a late StartNavigating call does nothing.
        /// </summary>
        private bool _isDestroyed;
        /// <summary>
        /// Supplied by StartNavigating and redrawn on every tracking status.
        /// </summary>
        private MapRouteGraphics _routeGraphic;
        private ActionCommandBase _resumeAutoPanningCommand;
        private IRouteTracker _tracker;

        public MapTrackingViewModel(ILogger<MapTrackingViewModel> logger, IUiContext uiContext,
            IRoutingService routingService)
            : base(logger, uiContext)
        {
            _routingService = routingService;
        }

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

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public ICommand ResumeAutoPanningCommand =>
            _resumeAutoPanningCommand ??= CreateCommand(UserAction.MapResumeAutoPanning,
                ResumeAutoPanning);

        public ICommand EndTrackingCommand =>
            _endTrackingCommand ??= CreateCommand(UserAction.MapEndNavigation, EndTracking);

        /// <summary>
        /// Must be called before StartNavigating, ResumeAutoPanning or Destroy, because all of them
        /// dereference the controller.
        /// </summary>
        public void Initialize(
            IMapControllerInternal controller)
        {
            _controller = controller;
            _controller.LocationDisplayControllerInternal.AutoPanModeChanged +=
                LocationDisplayOnAutoPanModeChanged;
        }

        public void StartNavigating(IRouter router, MapRouteGraphics graphics)
        {
            if (_isDestroyed) return;
            _routeGraphic = graphics;
            // When the map view is attached, this also sets IsAutoPanning to true through the
            // controller's change event, which UpdateMapZoom requires.
            _controller.LocationDisplayControllerInternal.AutoPanMode =
                LocationDisplayAutoPanMode.Navigation;
            _controller.ViewpointControllerInternal.ZoomToScaleAsync(ViewpointConstants.MapCentreScale);
            // The tracker is subscribed before it is handed to the location display, so the first
            // status it raises also updates the maneuver and graphics here.
            _tracker = _routingService.CreateTracker(router);
            _tracker.TrackingStatusChanged += OnTrackingStatusChanged;
            _controller.LocationDisplayControllerInternal.StartTracking(_tracker);
        }

        private void OnTrackingStatusChanged(object sender, RouteTrackingEventArgs e)
        {
            var status = e.Status;
            var route = _tracker.Route;
            // The view shows calculating while there is no route, while the route has no maneuvers
            // yet, or while the tracker reports a recalculation.
            IsCalculating = route == null || route.Maneuvers.Count == 0 ||
                            status.IsCalculating;
            if (route != null && route.Maneuvers.Count > 0)
                UpdateCurrentManeuver(route, status);
            // When there is no route progress, null geometries are passed on to the route
            // graphics.
            _routeGraphic.UpdateRouteGeometry(status.RouteProgress?.TraversedGeometry,
                status.RouteProgress?.RemainingGeometry);
            UpdateMapZoom(status.DestinationStatus);
            // On Reached the location display is taken off the tracker and goes back to raw
            // location updates.
            StopTrackingIfDestinationReached(status.DestinationStatus);
        }

        private void UpdateCurrentManeuver(IRoute route, IRouteTrackingStatus status)
        {
            // Takes the maneuver after the current one, clamped to the last one: with 4 maneuvers,
            // index 1 gives 2, and index 3 gives min(4, 3) = 3.
            var nextManeuverIndex = Math.Min(status.CurrentManeuverIndex + 1,
                route.Maneuvers.Count - 1);
            var nextManeuver = route.Maneuvers[nextManeuverIndex];
            var destinationStatus = status.DestinationStatus;
            // NotReached and Approaching show the upcoming maneuver with the meters left on the
            // current maneuver; Reached shows the arrival instead.
            if (destinationStatus == RouteDirectionStatus.Approaching ||
                destinationStatus == RouteDirectionStatus.NotReached)
                CurrentManeuver = new RouteManeuverViewModel(nextManeuver.ManeuverType,
                    nextManeuver.DirectionText,
                    status.ManeuverProgress.RemainingDistanceMeters);
            if (status.DestinationStatus == RouteDirectionStatus.Reached)
            {
                // The route end's name goes into the arrival text when there is one; otherwise a
                // generic arrival message is used.
                var destinationName = route.End?.Name;
                CurrentManeuver = new RouteManeuverViewModel(RouteDirectionManeuverType.Stop,
                    destinationName != null
                        ? string.Format(Resources.Map_ArrivedAt, destinationName)
                        : Resources.Map_ArrivedAtDestination);
            }
        }

        private void StopTrackingIfDestinationReached(RouteDirectionStatus destinationStatus)
        {
            if (destinationStatus == RouteDirectionStatus.Reached)
                _controller.LocationDisplayControllerInternal.StopTracking();
        }

        private void UpdateMapZoom(RouteDirectionStatus destinationStatus)
        {
            // Zoom changes only while the view is following in navigation mode, so a user who
            // panned away keeps their view; both stop states zoom in to scale 6000, closer than
            // the 8000 used when navigation starts.
            if (!IsAutoPanning) return;
            switch (destinationStatus)
            {
                case RouteDirectionStatus.Approaching:
                    _controller.ViewpointControllerInternal.ZoomToScaleAsync(ViewpointConstants.MapApproachScale);
                    break;
                case RouteDirectionStatus.Reached:
                    _controller.ViewpointControllerInternal.ZoomToScaleAsync(ViewpointConstants.MapApproachScale);
                    break;
            }
        }

        private void LocationDisplayOnAutoPanModeChanged(object sender, EventArgs e)
        {
            // True only for Navigation; any other mode, including Off, counts as not auto-panning.
            IsAutoPanning = _controller.LocationDisplayControllerInternal.AutoPanMode ==
                            LocationDisplayAutoPanMode.Navigation;
        }

        public void ResumeAutoPanning()
        {
            _controller.LocationDisplayControllerInternal.AutoPanMode =
                LocationDisplayAutoPanMode.Navigation;
        }

        public event EventHandler EndTrackingRequested;

        /// <summary>
        /// Only raises EndTrackingRequested; tracking itself is not stopped here.
        /// </summary>
        public void EndTracking()
        {
            EndTrackingRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            // Set first so that StartNavigating does nothing once teardown has begun.
            _isDestroyed = true;
            if (_tracker != null)
            {
                // Unsubscribing first means no status handler runs after _tracker has been set to
                // null.
                _tracker.TrackingStatusChanged -= OnTrackingStatusChanged;
                _tracker.Dispose();
                _tracker = null;
            }

            // Detached before auto-pan is set to Off, so that change does not reach IsAutoPanning.
            _controller.LocationDisplayControllerInternal.AutoPanModeChanged -=
                LocationDisplayOnAutoPanModeChanged;
            // StopTracking also puts the data source back on raw location updates before the view
            // is reset to the current location.
            _controller.LocationDisplayControllerInternal.StopTracking();
            _controller.LocationDisplayControllerInternal.AutoPanMode =
                LocationDisplayAutoPanMode.Off;
            _controller.ViewpointControllerInternal.ResetToCurrentLocation();
        }
    }
}
