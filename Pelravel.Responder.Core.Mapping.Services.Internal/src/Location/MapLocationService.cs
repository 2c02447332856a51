/*
 * Merges the device location service and the route simulation service into a single location
 * source for the map. A flag chooses the active source: LastKnownLocation and IsAvailable read
 * from it, and location events from the inactive source are dropped. Only a status change from the
 * simulation service updates that flag. Each status change also republishes the active source's
 * last known location, so listeners resynchronise after a switch.
 */
using System;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class MapLocationService : IMapLocationService, IMapLocationServiceCore
{
    private readonly ILocationService _locationService;
    private readonly IMapRouteSimulationService _routeSimulationService;
    private readonly ISpecService _specService;
    /// <summary>
    /// True whenever the simulation service reports itself available, which covers both a custom
    /// location being set and a route running.
    /// </summary>
    private bool _isSimulatingRoute;

    public MapLocationService(ILocationService locationService, IMapRouteSimulationService routeSimulationService,
        ISpecService specService)
    {
        _locationService = locationService;
        _routeSimulationService = routeSimulationService;
        _specService = specService;
        _locationService.StatusChanged += LocationServiceOnStatusUpdated;
        _locationService.LocationUpdated += LocationServiceOnLocationUpdated;
        _routeSimulationService.StatusUpdated += RouteSimulationServiceOnStatusUpdated;
        _routeSimulationService.LocationUpdated += RouteSimulationServiceOnLocationUpdated;
    }

    public ILocation LastKnownLocation =>
        !_isSimulatingRoute ? _locationService.GetLastKnownLocation() : _routeSimulationService.LastKnownLocation;

    public bool IsAvailable =>
        !_isSimulatingRoute ? _locationService.IsAvailable : _routeSimulationService.IsAvailable;

    public event EventHandler StatusUpdated;
    public event EventHandler<ILocation> LocationUpdated;

    /// <summary>
    /// If no location is known, this falls back to the primary location in the available spec; it
    /// returns null when the spec or any step of that chain is missing.
    /// </summary>
    public GeoCoordinate? GetMapInitialLocation()
    {
        // use last known gps otherwise fallback to the agency's primary location
        var lastKnownLocation = LastKnownLocation;
        if (lastKnownLocation is null)
        {
            return _specService.AvailableSpec?.Gis?.Location?.Primary?.ToGeoCoordinate();
        }

        return lastKnownLocation.GeoCoordinate;
    }

    private void LocationServiceOnStatusUpdated(object sender, bool e)
    {
        if (!_isSimulatingRoute)
        {
            StatusUpdated?.Invoke(this, EventArgs.Empty);
            // Republishes the last known location after a device status change; that value may be
            // null.
            LocationUpdated?.Invoke(this, LastKnownLocation);
        }
    }

    private void LocationServiceOnLocationUpdated(object sender, ILocation e)
    {
        if (!_isSimulatingRoute)
        {
            LocationUpdated?.Invoke(this, e);
        }
    }

    private void RouteSimulationServiceOnLocationUpdated(object sender, ILocation e)
    {
        if (_isSimulatingRoute)
        {
            LocationUpdated?.Invoke(this, e);
        }
    }

    private void RouteSimulationServiceOnStatusUpdated(object sender, EventArgs e)
    {
        // The flag must change before LastKnownLocation is read, so the read already comes from
        // the new source; for example, when a simulation stops with no custom location set,
        // IsAvailable is false and the device's last location is used.
        _isSimulatingRoute = _routeSimulationService.IsAvailable;
        var lastKnownSimLocation = LastKnownLocation;
        StatusUpdated?.Invoke(this, e);
        // Listeners receive no location event when the newly active source has no location yet.
        if (lastKnownSimLocation != null)
        {
            LocationUpdated?.Invoke(this, LastKnownLocation);
        }
    }
}
