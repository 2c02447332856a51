/*
 * Moves an ArcGIS map view's viewpoint on request and reports where the user is looking, tapping
 * and right-clicking. Coordinate, bounds, geometry and scale requests are turned into ArcGIS
 * geometries and viewpoints. With no MapView attached, plain viewpoints become the map's initial
 * viewpoint, and a padded geometry fit is kept in one stored action that runs when the view
 * initialises. Once a view exists, its viewpoint, tap and right-click events update the centre,
 * tapped and right-click coordinates and raise change events. Initialize attaches to location
 * status, which drives the home command's enabled state, and Destroy removes every subscription.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Aware.Internal;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View
{
    [ResponderWorkItem(@"67bae08f-fc20-48d1-b740-359ed0c7f0ae", @"[Mapping] - Map Viewpoint Controller", @"Support for setting the map position and event handling")]

    public class MapViewpointController(ILogger<MapViewpointController> logger)
        : BaseChildController, IMapViewpointController
    {
        private readonly ILogger<MapViewpointController> _logger = logger;
        
        private GeoCoordinate? _centerCoordinate;
        private GeoCoordinate? _rightClickCoordinate;
        private GeoCoordinate? _tappedCoordinate;
        private ActionCommand? _homeCommand;
        private ActionCommand? _zoomInCommand;
        private ActionCommand? _zoomOutCommand;
        /// <summary>
        /// Deferred padded-geometry request, saved while no MapView exists. A later request
        /// overwrites it, and OnMapViewInitialised runs it once and then sets it back to null.
        /// </summary>
        private Action? _initializer;
        
        /// <summary>
        /// Raised only after a non-empty centre has been stored in CenterCoordinate.
        /// </summary>
        public event EventHandler? ViewpointChanged;
        /// <summary>
        /// Raised after each tap, once TappedCoordinate already holds the tapped location.
        /// </summary>
        public event EventHandler? ViewpointTapped;
        /// <summary>
        /// Raised by Home right after the recentre request starts, not when the map has finished
        /// moving.
        /// </summary>
        public event EventHandler? HomeRequested;

        public override void Initialize(MapController controller)
        {
            base.Initialize(controller);
            // Subscribed here rather than with the view, so the home command's enabled state
            // follows location status even while no map view exists. Destroy removes this handler.
            Controller.LocationDisplayControllerInternal.LocationDataSourceInternal.StatusUpdated += LocationDataSourceOnStatusUpdated;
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
                // afterwards means it applies to only one view initialisation.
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
            get => _centerCoordinate;
            private set => SetProperty(ref _centerCoordinate, value);
        }

        public GeoCoordinate? RightClickCoordinate
        {
            get => _rightClickCoordinate;
            private set => SetProperty(ref _rightClickCoordinate, value);
        }

        public GeoCoordinate? TappedCoordinate
        {
            get => _tappedCoordinate;
            private set => SetProperty(ref _tappedCoordinate, value);
        }

        /// <summary>
        /// Commands are built on first access. The home command also gets CanGoHome, which
        /// LocationDataSourceOnStatusUpdated prompts the UI to query again.
        /// </summary>
        public ActionCommand HomeCommand => _homeCommand ??= new ActionCommand(Home, CanGoHome);
        
        public ActionCommand ZoomInCommand => _zoomInCommand ??= new ActionCommand(ZoomIn);
        
        public ActionCommand ZoomOutCommand => _zoomOutCommand ??= new ActionCommand(ZoomOut);
        
        /// <summary>
        /// The home command is enabled only while the location data source reports that it is
        /// available.
        /// </summary>
        private bool CanGoHome() => Controller.LocationDisplayControllerInternal.LocationDataSourceInternal.IsAvailable;

        public void Home()
        {
            if (CanGoHome())
            {
                _logger.LogInformation("Mapping: Home clicked");
                
                // Centres on the last known position. The task is discarded, so HomeRequested
                // fires before the map has finished moving.
                _ = SetMapCenterAsync(Controller.LocationDisplayControllerInternal.LocationDataSourceInternal.GetLastKnownLocation()?.Position);
                
                HomeRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        public void ZoomIn()
        {
            // Multiplying the scale denominator by 0.5 zooms in: 1:10000 becomes 1:5000.
            _ = UpdateScaleAsync(0.5);
        }

        public void ZoomOut()
        {
            // Doubling the scale denominator zooms out: 1:10000 becomes 1:20000.
            _ = UpdateScaleAsync(2.0);
        }

       public void SetMapCenter(params GeoCoordinate[] geoCoordinate)
        {
            if (Map != null)
            {
                _logger.LogInformation("Mapping: Setting map center using coordinates");
                
                // No coordinates give a null viewpoint, which is skipped. Several coordinates give
                // a multipoint target.
                Viewpoint? vp = ConvertToViewpoint(geoCoordinate);
                if (vp != null)
                {
                    SetMapViewPoint(vp);
                }
            }
        }
        
        public void SetMapCenter(GeoBounds bounds)
        {
            if (Map != null)
            {
                _logger.LogInformation("Mapping: Setting map center using bounds");
                
                Viewpoint? vp = ConvertToViewpoint(bounds);
                // No null check is needed here, because an envelope viewpoint is always built.
                SetMapViewPoint(vp);
            }
        }
        
        public async Task SetMapCenterAsync(params GeoCoordinate[] geoCoordinate)
        {
            if (Map != null)
            {
                _logger.LogInformation("Mapping: Setting map center using coordinates async");
                
                Viewpoint? vp = ConvertToViewpoint(geoCoordinate);
                if (vp != null)
                {
                    await SetMapViewPointAsync(vp);
                }
            }
        }
        
        public async Task SetMapCenterAsync(double padding, params GeoCoordinate[] geoCoordinate)
        {
            _logger.LogInformation("Mapping: Setting map center using coordinates and padding async");
            
            // Unlike the other coordinate overloads, this one does not check Map. An empty list
            // gives a null geometry, which the next overload ignores.
            Geometry? geometry = ConvertToGeometry(geoCoordinate);
            await SetMapCenterAsync(geometry, padding);
        }

        public async Task SetMapCenterAsync(Geometry geometry, double padding = 0)
        {
            if (geometry != null)
            {
                if (MapView == null)
                {
                    // This is an edge case - where the MapView isn't initsisalised. Square away the request for later
                    _logger.LogInformation("Mapping: Setting map view viewpoint geometry initializer");
                    // A padded fit needs the MapView, so with no view the request is kept as an
                    // action. The method then returns at once without waiting for that action to
                    // run.
                    _initializer = () => { MapView?.SetViewpointGeometryAsync(geometry, padding); };
                }
                else
                {
                    _logger.LogInformation("Mapping: Setting map view viewpoint geometry async");
                    
                    // Any running viewpoint animation is cancelled first, so this request takes
                    // over.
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
        
        private static Viewpoint? ConvertToViewpoint(params GeoCoordinate[] geoCoordinate)
        {
            var geometry = ConvertToGeometry(geoCoordinate);
            return geometry == null ? null : new Viewpoint(geometry);
        }
        
        private static Viewpoint ConvertToViewpoint(GeoBounds bounds)
        {
            return new Viewpoint(ConvertToGeometry(bounds));
        }
        
        private static Geometry? ConvertToGeometry(params GeoCoordinate[] geoCoordinate)
        {
            // One coordinate becomes a MapPoint, two or more become a Multipoint, and an empty
            // array gives null.
            return geoCoordinate.Length switch
            {
                > 1  => new Multipoint(geoCoordinate.Select(x => x.ToMapPoint())),
                1 => geoCoordinate[0].ToMapPoint(),
                _ => null
            };
        }
        
        private static Geometry ConvertToGeometry(GeoBounds bounds)
        {
            // NorthEast and SouthWest are opposite corners, so together they span the whole
            // rectangle.
            return new Envelope(bounds.NorthEast.ToMapPoint(), bounds.SouthWest.ToMapPoint());
        }
        
        private async Task UpdateScaleAsync(double multiplier)
        {
            // Does nothing when there is no view or no current viewpoint. Otherwise the target
            // scale is multiplied, for example 10000 times 2.0 gives 20000.
            Viewpoint? current = MapView?.GetCurrentViewpoint(ViewpointType.CenterAndScale);
            if (current != null)
            {
                await MapView.SetViewpointScaleAsync(current.TargetScale * multiplier);
            }
        }

        public Task<bool>? ZoomToScaleAsync(double scale)
        {
            // Returns null instead of a task when no view is attached, so callers must check the
            // result before awaiting it.
            return MapView?.SetViewpointScaleAsync(scale);
        }

        private void MapViewRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Converts the press position, taken relative to the view, into a map location and
            // then into a GeoCoordinate. No event is raised, so consumers read
            // RightClickCoordinate when they need it.
            RightClickCoordinate = MapView.ScreenToLocation(e.GetPosition(MapView)).ToGeoCoordinate();
        }
        
        private void MapViewOnGeoViewTapped(object sender, GeoViewInputEventArgs e)
        {
            // The property is set before the event is raised, so handlers read the new location.
            TappedCoordinate = e.Location.ToGeoCoordinate();
            ViewpointTapped?.Invoke(this, EventArgs.Empty);
        }

        private void MapViewOnViewpointChanged(object sender, EventArgs e)
        {
            // Errors are logged rather than thrown, because this code runs inside the MapView's
            // own event.
            try
            {
                var vp = MapView?.GetCurrentViewpoint(ViewpointType.CenterAndScale);
                var geometry = vp?.TargetGeometry;
                // The property pattern rejects both a null geometry and an empty one.
                if (geometry is { IsEmpty: false })
                {
                    CenterCoordinate = vp.TargetGeometry.ToMapPoint().ToGeoCoordinate();
                    ViewpointChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Error updating center coordinate");
            }
        }

        private void LocationDataSourceOnStatusUpdated(object sender, EventArgs e)
        {
            // The refresh is posted through the view's dispatcher and skipped when there is no
            // view. When a view exists, reading HomeCommand here creates the command if it does
            // not exist yet.
            MapView?.Dispatcher?.InvokeAsync(HomeCommand.RaiseCanExecuteChanged);
        }

        public override void Destroy()
        {
            if (Controller != null)
            {
                Controller.LocationDisplayControllerInternal.LocationDataSourceInternal.StatusUpdated -= LocationDataSourceOnStatusUpdated;
            }
            
            if (MapView != null)
            {
                MapView.ViewpointChanged -= MapViewOnViewpointChanged;
                MapView.GeoViewTapped -= MapViewOnGeoViewTapped;
                MapView.MouseRightButtonDown -= MapViewRightButtonDown;
            }

            // base.Destroy runs last, after all handlers have been removed.
            base.Destroy();
        }
    }
}
