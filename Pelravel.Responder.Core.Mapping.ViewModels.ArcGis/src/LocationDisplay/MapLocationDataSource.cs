/*
 * Supplies positions to the map's location display from one of two sources: raw updates from the
 * map location service or, while a route tracker is attached, the display location in each
 * tracking status. StartTracking and StopTracking switch between the two by moving the
 * location-updated subscription. Availability changes from the service start or stop the data
 * source and are then passed on through StatusUpdated.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Location;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay
{
    public class MapLocationDataSource : LocationDataSource
    {
        private readonly IMapLocationService _locationService;
        private IRouteTracker _tracker;

        public MapLocationDataSource(IMapLocationService locationService)
        {
            _locationService = locationService;
            _locationService.StatusUpdated += OnStatusChanged;
            _locationService.LocationUpdated += OnLocationUpdated;
        }

        public bool IsTracking => _tracker != null;

        public Esri.ArcGISRuntime.Location.Location GetLastKnownLocation()
        {
            return _locationService.LastKnownLocation.ToLocation();
        }

        public bool IsAvailable => _locationService.IsAvailable;

        public event EventHandler StatusUpdated;

        public void StartTracking(IRouteTracker tracker)
        {
            // Ignored while a tracker is attached, so the first tracker stays in use until
            // StopTracking.
            if (IsTracking) return;
            _locationService.LocationUpdated -= OnLocationUpdated;
            _tracker = tracker;
            _tracker.TrackingStatusChanged += TrackingStatusChanged;
            // Pushes the last known position at once, so the display does not wait for the
            // tracker's first status.
            TryUpdateLocation(GetLastKnownLocation());
        }

        public void StopTracking()
        {
            if (!IsTracking) return;
            _tracker.TrackingStatusChanged -= TrackingStatusChanged;
            _tracker = null;
            _locationService.LocationUpdated += OnLocationUpdated;
        }

        protected override Task OnStartAsync()
        {
            TryUpdateLocation(GetLastKnownLocation());
            return Task.CompletedTask;
        }

        protected override Task OnStopAsync()
        {
            return Task.CompletedTask;
        }

        private void TrackingStatusChanged(object sender, RouteTrackingEventArgs e)
        {
            // A status without a display location is skipped and the last shown position stays.
            if (e.Status.DisplayLocation != null) TryUpdateLocation(e.Status.DisplayLocation);
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            if (!_locationService.IsAvailable)
                StopAsync();
            else
                StartAsync();

            StatusUpdated?.Invoke(this, e);
        }

        private void OnLocationUpdated(object sender, ILocation e)
        {
            TryUpdateLocation(e.ToLocation());
        }

        private void TryUpdateLocation(Esri.ArcGISRuntime.Location.Location location)
        {
            // A null location is dropped and never passed to UpdateLocation.
            if (location != null) UpdateLocation(location);
        }

        public void Destroy()
        {
            // StopTracking re-adds the raw-location handler, so it must run before that handler is
            // removed; in the other order the handler would stay subscribed.
            StopTracking();
            _locationService.LocationUpdated -= OnLocationUpdated;
            _locationService.StatusUpdated -= OnStatusChanged;
        }
    }
}
