/*
 * Presents one stream of map position that comes either from the device location service or from
 * the route simulation, never both at once. Both sources feed their events into private handlers.
 * The `_isSimulatingRoute` flag decides which events are passed on and which source
 * `LastKnownLocation` and `IsAvailable` read from. The flag changes only when the simulation
 * reports a status change, so starting or stopping a simulated drive switches the map's source on
 * its own.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class MapLocationService : IMapLocationService
{
    private readonly ILocationService _locationService;
    private readonly IMapRouteSimulationService _routeSimulationService;
    private readonly ISpecService _specService;
    /// <summary>
    /// Copied from the simulation's `IsAvailable` on each of its status events. While this is true,
    /// device status and location events are dropped.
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

    public event EventHandler? StatusUpdated;

    public event EventHandler<ILocation?>? LocationUpdated;

    public ILocation? LastKnownLocation
        => !_isSimulatingRoute ? _locationService.GetLastKnownLocation() : _routeSimulationService.LastKnownLocation;

    public bool IsAvailable => !_isSimulatingRoute ? _locationService.IsAvailable : _routeSimulationService.IsAvailable;

    /// <summary>
    /// Falls back step by step: the active source's last fix first, then the agency spec's primary
    /// GIS point. It returns null as soon as the spec, its Gis section, its Location or its Primary
    /// point is missing.
    /// </summary>
    public GeoCoordinate? GetMapInitialLocation()
    {
        var lastKnownLocation = LastKnownLocation;

        if (lastKnownLocation is not null) return lastKnownLocation.GeoCoordinate;

        var spec = _specService.AvailableSpec;

        if (spec is null) return null;

        var gisSpec = spec.Gis;
        if (gisSpec is null) return null;

        var location = gisSpec.Location;

        if (location is null) return null;

        var geoPoint = location.Primary;
        return geoPoint?.ToGeoCoordinate();
    }

    private void LocationServiceOnStatusUpdated(object? sender, bool e)
    {
        // The status flag passed in is ignored. Consumers get a status event followed by the
        // current device fix, which may be null.
        if (_isSimulatingRoute) return;

        StatusUpdated?.Invoke(this, EventArgs.Empty);
        LocationUpdated?.Invoke(this, LastKnownLocation);
    }

    private void LocationServiceOnLocationUpdated(object? sender, ILocation? e)
    {
        if (_isSimulatingRoute) return;

        LocationUpdated?.Invoke(this, e);
    }

    private void RouteSimulationServiceOnLocationUpdated(object? sender, ILocation? e)
    {
        if (_isSimulatingRoute) LocationUpdated?.Invoke(this, e);
    }

    private void RouteSimulationServiceOnStatusUpdated(object? sender, EventArgs e)
    {
        // Example: when a simulated drive starts, the simulation reports available, so the flag
        // becomes true and `LastKnownLocation` now reads the simulated fix before the events below
        // are raised.
        _isSimulatingRoute = _routeSimulationService.IsAvailable;

        var lastKnownLocation = LastKnownLocation;

        StatusUpdated?.Invoke(this, e);

        // A location event is raised only when the newly active source already has a fix, so
        // consumers are never handed a null right after switching.
        if (lastKnownLocation is not null) LocationUpdated?.Invoke(this, LastKnownLocation);
    }
}
