/*
 * Keeps the ArcGIS map view's viewpoint in step with requests from the rest of the app, and
 * reports where the user is looking and clicking. Centre, bounds, scale and rotation requests are
 * turned into ArcGIS geometries and viewpoints. While no MapView is attached, a request is kept
 * either as the map's initial viewpoint or as a deferred geometry action that runs once the view
 * initialises. Once the view exists, its viewpoint, tap and right-click events update the centre,
 * tapped and right-click coordinates and raise change events. Initialize subscribes to location
 * status so the home command's enabled state stays current, and Destroy removes every
 * subscription.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using CMap = Pelravel.Responder.Core.Mapping.ViewModels.View.IMapViewpointController;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View
{
    /// <summary>
    /// Child controller for one map. The Map, MapView and Controller it uses, and the view
    /// lifecycle hooks it overrides, come from BaseChildController.
    /// </summary>
    public class MapViewpointController : BaseChildController, IMapViewpointControllerInternal
    {
        /// <summary>
        /// Raised only after a non-empty centre has been stored in CenterCoordinate, so handlers
        /// can read it straight away.
        /// </summary>
        public event EventHandler ViewpointChanged;
        /// <summary>
        /// Raised after each tap, once TappedCoordinate already holds the tapped location.
        /// </summary>
        public event EventHandler ViewpointTapped;

        /// <summary>
        /// Raised by Home as soon as the recentre request has started, not when it finishes.
        /// </summary>
        public event EventHandler HomeRequested;

        private readonly IUiDispatchService _dispatchService;

        private GeoCoordinate? _centerCoordinate;
        private GeoCoordinate? _rightClickCoordinate;
        private GeoCoordinate? _tappedCoordinate;

        private ActionCommandBase _homeCommand;
        private ActionCommandBase _zoomInCommand;
        private ActionCommandBase _zoomOutCommand;

        /// <summary>
        /// Deferred padded-geometry request, captured while no MapView exists. Each new request
        /// replaces the previous one, and OnMapViewInitialised runs it once and then clears it.
        /// </summary>
        private Action _initializer;

        public MapViewpointController(
            ILogger<MapViewpointController> logger,
            IUiContext uiContext) : base(logger, uiContext)
        {
            _dispatchService = uiContext.DispatchService;
        }

        public override void Initialize(IMapControllerInternal controller)
        {
            base.Initialize(controller);

            // Subscribed here rather than when the view initialises, so the home command's enabled
            // state follows location status even before a map view exists. The handler is removed
            // in Destroy.
            Controller.LocationDisplayControllerInternal.StatusUpdated += LocationDataSourceOnStatusUpdated;
        }

        protected override void OnMapViewInitialised()
        {
            base.OnMapViewInitialised();

            // Handlers are attached to each view instance and detached in OnMapViewDestroyed, so a
            // recreated view is not subscribed twice.
            MapView.ViewpointChanged += MapViewOnViewpointChanged;
            MapView.GeoViewTapped += MapViewOnGeoViewTapped;
            MapView.MouseRightButtonDown += MapViewRightButtonDown;

            if (_initializer != null)
            {
                _logger.LogInformation("Mapping: Setting map view viewpoint geometry using initializer");

                // Runs the saved SetViewpointGeometryAsync call without awaiting it. Clearing it
                // afterwards means it applies only to the first view initialisation after it was
                // stored.
                _initializer();
                _initializer = null;
            }
        }

        protected override void OnMapViewDestroyed()
        {
            base.OnMapViewDestroyed();

            MapView.ViewpointChanged -= MapViewOnViewpointChanged;
            MapView.GeoViewTapped -= MapViewOnGeoViewTapped;
            MapView.MouseRightButtonDown -= MapViewRightButtonDown;
        }

        public GeoCoordinate? CenterCoordinate
        {
            get
            {
                return _centerCoordinate;
            }
            private set
            {
                SetProperty(ref _centerCoordinate, value);
            }
        }

        public GeoCoordinate? RightClickCoordinate
        {
            get
            {
                return _rightClickCoordinate;
            }
            private set
            {
                SetProperty(ref _rightClickCoordinate, value);
            }
        }

        public GeoCoordinate? TappedCoordinate
        {
            get
            {
                return _tappedCoordinate;
            }
            private set
            {
                SetProperty(ref _tappedCoordinate, value);
            }
        }

        /// <summary>
        /// Commands are created on first access. The home command also takes CanGoHome, which
        /// LocationDataSourceOnStatusUpdated asks the UI to query again.
        /// </summary>
        public ICommand HomeCommand => _homeCommand ?? (_homeCommand = CreateCommand(UserAction.MapHome, Home, CanGoHome));

        public ICommand ZoomInCommand => _zoomInCommand ?? (_zoomInCommand = CreateCommand(UserAction.MapZoomIn, ZoomIn));

        public ICommand ZoomOutCommand => _zoomOutCommand ?? (_zoomOutCommand = CreateCommand(UserAction.MapZoomOut, ZoomOut));

        private bool CanGoHome()
        {
            // Returns false while no parent controller or location display controller is attached.
            return Controller?.LocationDisplayControllerInternal?.IsAvailable ?? false;
        }

        public void Home()
        {
            if (CanGoHome())
            {
                _logger.LogInformation("Mapping: Home clicked");

                // Centres on the last known position. The task is not awaited, so HomeRequested
                // fires straight after the request starts.
                SetMapCenterAsync(Controller.LocationDisplayControllerInternal.GetLastKnownLocation()?.Position);

                HomeRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        public void ZoomIn()
        {
            // Halving the scale denominator zooms in: for example, 1:10000 becomes 1:5000.
            UpdateScaleAsync(ViewpointConstants.ZoomInMultiplier);
        }

        public void ZoomOut()
        {
            // Doubling the scale denominator zooms out: for example, 1:10000 becomes 1:20000.
            UpdateScaleAsync(ViewpointConstants.ZoomOutMultiplier);
        }

        public void ResetToCurrentLocation()
        {
            if (Map != null && MapView != null)
            {
                _logger.LogInformation("Mapping: Resetting map to current location");

                // The current scale is read so that it can be kept when the view recentres.
                var viewpoint = MapView.GetCurrentViewpoint(ViewpointType.CenterAndScale);

                if (viewpoint == null)
                {
                    return;
                }

                var lastLocation = Controller.LocationDisplayControllerInternal.GetLastKnownLocation()?.Position;

                // With a last location, the view centres there at the current scale; without one,
                // it keeps the current target geometry. Both branches set rotation 0, which turns
                // the map north-up again.
                viewpoint = lastLocation != null ? 
                    new Viewpoint(lastLocation, viewpoint.TargetScale, 0) : 
                    new Viewpoint(viewpoint.TargetGeometry, 0);

                SetMapViewPoint(viewpoint);
            }
        }

        public bool IsInView(params GeoCoordinate[] geoCoordinate)
        {
            if (Map != null && MapView != null)
            {
                // The bounding geometry gives the whole visible area, not just the centre point.
                var vp = MapView.GetCurrentViewpoint(ViewpointType.BoundingGeometry);
                var geometry = ConvertToGeometry(geoCoordinate);

                // Empty input gives a null geometry, so calling this with no coordinates returns
                // false.
                if (vp != null && geometry?.SpatialReference != null)
                {
                    // The visible area is projected into the points' spatial reference so Contains
                    // compares like with like. With several coordinates, every one must lie inside
                    // the view for the result to be true.
                    var projected = GeometryEngine.Project(vp.TargetGeometry, geometry.SpatialReference);

                    return GeometryEngine.Contains(projected, geometry);
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Several coordinates are reduced to the centre of their extent, so the view targets one
        /// point rather than fitting them all.
        /// </summary>
        public void SetMapCenter(params GeoCoordinate[] geoCoordinate)
        {
            if (Map != null)
            {
                _logger.LogInformation("Mapping: Setting map center using coordinates");

                var vp = ConvertToViewpointCentered(geoCoordinate);

                if (vp != null)
                {
                    SetMapViewPoint(vp);
                }
            }
        }

        /// <summary>
        /// Targets the rectangle spanned by the two corners of the bounds.
        /// </summary>
        public void SetMapCenter(GeoBounds bounds)
        {
            if (Map != null)
            {
                _logger.LogInformation("Mapping: Setting map center using bounds");

                var vp = ConvertToViewpoint(bounds);

                SetMapViewPoint(vp);
            }
        }

        public async Task SetMapCenterAsync(params GeoCoordinate[] geoCoordinate)
        {
            if (Map != null)
            {
                _logger.LogInformation("Mapping: Setting map center using coordinates async");

                var vp = ConvertToViewpointCentered(geoCoordinate);

                if (vp != null)
                {
                    await SetMapViewPointAsync(vp);
                }
            }
        }

        /// <summary>
        /// Unlike the coordinate overloads above, this one fits the whole point or multipoint
        /// within the given padding, and it does not check Map first.
        /// </summary>
        public async Task SetMapCenterAsync(double padding, params GeoCoordinate[] geoCoordinate)
        {
            _logger.LogInformation("Mapping: Setting map center using coordinates and padding async");

            var geometry = ConvertToGeometry(geoCoordinate);

            await SetMapCenterAsync(geometry, padding);
        }

        public async Task SetMapCenterAsync(Geometry geometry, double padding = 0.0)
        {
            // A null geometry, such as the one built from an empty coordinate list, is ignored.
            if (geometry != null)
            {
                if (MapView == null)
                {
                    _logger.LogInformation("Mapping: Setting map view viewpoint geometry initializer");

                    // A padded fit is a MapView call, so with no view it is stored as an action
                    // and replayed in OnMapViewInitialised.
                    _initializer = () => MapView?.SetViewpointGeometryAsync(geometry, padding);
                }
                else
                {
                    _logger.LogInformation("Mapping: Setting map view viewpoint geometry async");

                    // Any running viewpoint animation is cancelled first so that this request
                    // takes over.
                    MapView.CancelSetViewpointOperations();
                    await MapView.SetViewpointGeometryAsync(geometry, padding);
                }
            }
        }

        public void SetMapCenterAndScale(GeoCoordinate geoCoordinate, double scale)
        {
            if (Map != null)
            {
                _logger.LogInformation("Mapping: Setting map center and scale");

                // The scale is a denominator: a value of 50000 shows the map at 1:50000.
                var vp = new Viewpoint(geoCoordinate.ToMapPoint(), scale);

                SetMapViewPoint(vp);
            }
        }

        /// <summary>
        /// Shared by all the synchronous centring methods. Before a view exists, the viewpoint
        /// becomes the map's initial viewpoint; afterwards, running viewpoint changes are cancelled
        /// and it is applied to the view.
        /// </summary>
        private void SetMapViewPoint(Viewpoint vp)
        {
            if (MapView == null)
            {
                _logger.LogInformation("Mapping: Setting map initial viewpoint");

                // Map is dereferenced here, so every caller checks Map for null first.
                Map.InitialViewpoint = vp;
            }
            else
            {
                _logger.LogInformation("Mapping: Setting map view viewpoint");

                MapView.CancelSetViewpointOperations();
                MapView.SetViewpoint(vp);
            }
        }

        /// <summary>
        /// Async twin of SetMapViewPoint. The task completes when the view's SetViewpointAsync
        /// does, or at once when only the initial viewpoint is set.
        /// </summary>
        private async Task SetMapViewPointAsync(Viewpoint vp)
        {
            if (MapView == null)
            {
                _logger.LogInformation("Mapping: Setting map initial viewpoint");

                Map.InitialViewpoint = vp;
            }
            else
            {
                _logger.LogInformation("Mapping: Setting map view viewpoint async");

                MapView.CancelSetViewpointOperations();
                await MapView.SetViewpointAsync(vp);
            }
        }

        /// <summary>
        /// Returns null when no coordinates are given.
        /// </summary>
        private static Viewpoint ConvertToViewpointCentered(params GeoCoordinate[] geoCoordinate)
        {
            var geometry = ConvertToCenteredGeometry(geoCoordinate);

            if(geometry == null)
            {
                return null;
            }
            
            return new Viewpoint(geometry);
        }

        private static Viewpoint ConvertToViewpoint(GeoBounds bounds)
        {
            return new Viewpoint(ConvertToGeometry(bounds));
        }

        /// <summary>
        /// One coordinate becomes a MapPoint, two or more become a Multipoint, and none gives null.
        /// </summary>
        private static Geometry ConvertToGeometry(params GeoCoordinate[] geoCoordinate)
        {
            switch (geoCoordinate.Length)
            {
                case 1:
                    return geoCoordinate[0].ToMapPoint();
                case > 1:
                    return new Multipoint(geoCoordinate.Select(x => x.ToMapPoint()));
                default:
                    return null;
            }
        }

        private static Geometry ConvertToCenteredGeometry(params GeoCoordinate[] geoCoordinate)
        {
            switch (geoCoordinate.Length)
            {
                case 1:
                    return geoCoordinate[0].ToMapPoint();
                case > 1:
                    // Example: points at x 0 and 10 with y 0 and 4 give an extent whose centre is
                    // x 5, y 2.
                    return new Multipoint(geoCoordinate.Select(x => x.ToMapPoint())).Extent.GetCenter();
                default:
                    return null;
            }
        }

        private static Geometry ConvertToGeometry(GeoBounds bounds)
        {
            // NorthEast and SouthWest are opposite corners, so together they span the whole
            // rectangle.
            return new Envelope(bounds.NorthEast.ToMapPoint(), bounds.SouthWest.ToMapPoint());
        }

        private async Task UpdateScaleAsync(double multiplier)
        {
            // Does nothing when there is no view or no current viewpoint.
            var viewpoint = MapView?.GetCurrentViewpoint(ViewpointType.CenterAndScale);
            if (viewpoint  != null)
            {
                await MapView.SetViewpointScaleAsync(viewpoint.TargetScale * multiplier);
            }
        }

        public Task<bool> ZoomToScaleAsync(double scale)
        {
            // This method and SetMapRotationAsync call MapView directly, so they need a view to be
            // attached.
            return MapView.SetViewpointScaleAsync(scale);
        }

        public Task<bool> SetMapRotationAsync(double angleDegrees)
        {
            return MapView.SetViewpointRotationAsync(angleDegrees);
        }

        private void MapViewRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stores the coordinate that GetMouseLocation gives for the press. No event is raised,
            // so consumers read RightClickCoordinate when they need it.
            RightClickCoordinate = MapView.GetMouseLocation(e);
        }

        private void MapViewOnGeoViewTapped(object sender, GeoViewInputEventArgs e)
        {
            // The property is set before the event is raised, so handlers see the new location.
            TappedCoordinate = e.Location.ToGeoCoordinate();

            ViewpointTapped?.Invoke(this, EventArgs.Empty);
        }

        private void MapViewOnViewpointChanged(object sender, EventArgs e)
        {
            // Errors are logged rather than thrown, because this code runs inside the MapView's
            // own event.
            try
            {
                var viewpoint = MapView?.GetCurrentViewpoint(ViewpointType.CenterAndScale);

                if (viewpoint != null)
                {
                    var geometry = viewpoint.TargetGeometry;
                    if (geometry != null && !geometry.IsEmpty)
                    {
                        // The centre geometry is turned into a MapPoint and then into a
                        // GeoCoordinate before it is stored.
                        CenterCoordinate = viewpoint.TargetGeometry.ToMapPoint().ToGeoCoordinate();

                        ViewpointChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Error updating center coordinate");
            }
        }

        private void LocationDataSourceOnStatusUpdated(object sender, EventArgs e)
        {
            // The CanExecute refresh is posted through the UI dispatcher. Nothing happens if the
            // home command has not been created yet.
            _dispatchService.InvokeAsync(() => 
                _homeCommand?.RaiseCanExecuteChanged());
        }

        /// <summary>
        /// Detaches both the location subscription made in Initialize and the view handlers, then
        /// calls base.Destroy last, after all handlers have been removed.
        /// </summary>
        public override void Destroy()
        {
            if (Controller != null)
            {
                Controller.LocationDisplayControllerInternal.StatusUpdated -= LocationDataSourceOnStatusUpdated;
            }

            if (MapView != null)
            {
                MapView.ViewpointChanged -= MapViewOnViewpointChanged;
                MapView.GeoViewTapped -= MapViewOnGeoViewTapped;
                MapView.MouseRightButtonDown -= MapViewRightButtonDown;
            }

            base.Destroy();
        }
    }
}
