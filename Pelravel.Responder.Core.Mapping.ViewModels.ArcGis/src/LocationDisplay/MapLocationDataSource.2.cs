/*
 * Feeds the map's location display from the application's location service, and switches to
 * positions reported by a route tracker while navigation is active. Construction subscribes to
 * both location and status events. While tracking, raw location updates are detached so only the
 * tracker's display locations reach the display, and stopping tracking reattaches them. Status
 * changes start or stop the data source depending on service availability and are then re-raised.
 * Destroy must be called to detach from the service.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Location;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay;

public class MapLocationDataSource : LocationDataSource, IDestructible
{
    #region Private Members

    private readonly IMapLocationService _locationService;

    private IRouteTracker _tracker;

    #endregion
    #region Public Events
    
    public event EventHandler StatusUpdated;

    #endregion

    public MapLocationDataSource(IMapLocationService locationService)
    {
        _locationService = locationService;
        _locationService.StatusUpdated += OnStatusChanged;
        _locationService.LocationUpdated += OnLocationUpdated;
    }

    #region Public Properties
    
    public bool IsTracking => _tracker != null;
    
    #endregion
    
    #region Public Methods

    public Location GetLastKnownLocation()
    {
        return _locationService.LastKnownLocation.ToLocation();
    }

    public bool IsAvailable => _locationService.IsAvailable;

    /// <summary>
    /// A second call while already tracking is ignored, so the newer tracker is not used. The last
    /// known position is pushed right away so the display does not wait for the first tracker
    /// event.
    /// </summary>
    public void StartTracking(IRouteTracker tracker)
    {
        if (!IsTracking)
        {
            _locationService.LocationUpdated -= OnLocationUpdated;
            _tracker = tracker;
            _tracker.TrackingStatusChanged += TrackingStatusChanged;
            
            TryUpdateLocation(GetLastKnownLocation());
        }
    }

    public void StopTracking()
    {
        if (IsTracking)
        {
            _tracker.TrackingStatusChanged -= TrackingStatusChanged;
            _tracker = null;
            _locationService.LocationUpdated += OnLocationUpdated;
        }
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Pushing the last known position gives the display a location as soon as it starts.
    /// </summary>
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
        if (e.Status.DisplayLocation != null)
        {
            TryUpdateLocation(e.Status.DisplayLocation);
        }
    }

    private void OnStatusChanged(object sender, EventArgs e)
    {
        if (!_locationService.IsAvailable)
        {
            StopAsync();
        }
        else
        {
            base.StartAsync();
        }

        StatusUpdated?.Invoke(this, e);
    }

    private void OnLocationUpdated(object sender, ILocation e)
    {
        TryUpdateLocation(e.ToLocation());
    }

    /// <summary>
    /// Null locations are skipped rather than passed to UpdateLocation.
    /// </summary>
    private void TryUpdateLocation(Location location)
    {
        if (location != null)
        {
            UpdateLocation(location);
        }
    }

    #endregion

    public void Destroy()
    {
        // StopTracking runs first because it resubscribes LocationUpdated, and running it after
        // the unsubscribe would leave that handler attached.
        StopTracking();
        _locationService.LocationUpdated -= OnLocationUpdated;
        _locationService.StatusUpdated -= OnStatusChanged;
    }
}
