/*
 * Drives a simulated position along a route's polyline for demos and training. It also sets or
 * clears a fixed demo position on the device location service. A route drive runs only while
 * `IsRouteSimEnabled` is true. Each simulated fix from the ArcGIS data source is converted, stored
 * as the last known location and re-raised, and the drive stops itself after the final vertex.
 * `IsAvailable` reports whether the data source is starting or started, which `MapLocationService`
 * reads on each `StatusUpdated` to pick its source. Session start and end both turn route
 * simulation off.
 */
using Esri.ArcGISRuntime.Location;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.LocationServices.Provisioning;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class MapRouteSimulationService : IMapRouteSimulationService, ISessionAware
{
    private readonly IFeatureService _featureService;
    private readonly ILocationService _locationService;
    private readonly ILocationProvisioningService _locationProvisioningService;
    private readonly IDemoLocationSource _demoLocationSource;
    private readonly SimulatedLocationDataSource _simulatedLocationDataSource;

    private ILocation? _lastKnownLocation;
    private string? _destination;
    private bool _isRouteSimEnabled;

    public MapRouteSimulationService(IFeatureService featureService, ILocationService locationService,
        ILocationProvisioningService locationProvisioningService, IDemoLocationSource demoLocationSource)
    {
        _featureService = featureService;
        _locationService = locationService;
        _locationProvisioningService = locationProvisioningService;
        _demoLocationSource = demoLocationSource;

        _simulatedLocationDataSource = new SimulatedLocationDataSource();
        _simulatedLocationDataSource.LocationChanged += SimulatedLocationDataSourceOnLocationChanged;
    }

    public event EventHandler? StatusUpdated;
    public event EventHandler<ILocation?>? LocationUpdated;
    public event EventHandler? RouteSimEnabledChanged;

    public bool IsFeatureEnabled => _featureService.IsDemoToolsEnabled();

    public bool IsAvailable => IsSimulatingRoute;

    public bool IsRouteSimEnabled
    {
        get => _isRouteSimEnabled;
        set
        {
            // The equality guard makes repeated assignments of the same value silent, so
            // `RouteSimEnabledChanged` fires only on a real change.
            if (Equals(_isRouteSimEnabled, value)) return;
            _isRouteSimEnabled = value;
            OnIsRouteSimEnabledChanged();
        }
    }

    public bool IsSimulatingRoute => _simulatedLocationDataSource.Status is LocationDataSourceStatus.Starting or LocationDataSourceStatus.Started;

    public ILocation? LastKnownLocation => _lastKnownLocation;

    public string? Destination => _destination;

    public double IterationRate
    {
        get => _simulatedLocationDataSource.IterationRate;
        set => _simulatedLocationDataSource.IterationRate = value;
    }

    /// <summary>
    /// Default parameters for `SetLocationsWithPolyline`. Subclasses can override this to change
    /// how the route is driven.
    /// </summary>
    protected virtual SimulationParameters GetSimulationParameters()
    {
        return new SimulationParameters();
    }

    public void StartSimulation(IRoute route)
    {
        // Nothing happens when simulation is disabled or the route has no usable geometry. In
        // those cases no status event is raised and the destination keeps its old value.
        if (!IsRouteSimEnabled) return;
        var routeGeometry = route.RouteGeometry;
        if (routeGeometry == null ||routeGeometry.IsEmpty) return;
        _destination = route.End?.Name;
        _simulatedLocationDataSource.SetLocationsWithPolyline(route.RouteGeometry, GetSimulationParameters());
        _simulatedLocationDataSource.StartAsync();
        StatusUpdated?.Invoke(this, EventArgs.Empty);
    }

    public async void StopSimulation()
    {
        // The data source is stopped only when it is starting or started. The destination is
        // cleared and both events are raised in every case, so listeners re-read availability and
        // the last simulated fix.
        if (IsSimulatingRoute) await _simulatedLocationDataSource.StopAsync();
        _destination = null;
        StatusUpdated?.Invoke(this, EventArgs.Empty);
        LocationUpdated?.Invoke(this, _lastKnownLocation);
    }

    public void SetLocation(GeoCoordinate geoCoordinate, double bearing = 0.0)
    {
        // Demo positions are gated by the demo-tools feature. The fixed point goes to the demo
        // source, and the device location service is switched to the simulated-demo source type.
        // This path is separate from route simulation.
        if (!IsFeatureEnabled) return;
        var location = geoCoordinate.ToSimulatedGeoLocation((float)bearing);
        _demoLocationSource.SetDemoLocation(location);
        _locationService.FireAndForgetSetSource(LocationSourceType.SimulatedDemo);
    }

    public void ResetLocation()
    {
        if (!IsFeatureEnabled) return;
        // Restores whatever source type provisioning assigned, which undoes `SetLocation`.
        var provisionedSourceType = _locationProvisioningService.ProvisionedSourceType;
        _locationService.FireAndForgetSetSource(provisionedSourceType);
    }

    public virtual void SessionStarted()
    {
        IsRouteSimEnabled = false;
    }

    public virtual void SessionEnding()
    {
        // An explicit stop is needed here because, if simulation is already disabled, the setter
        // below returns early and never reaches `OnIsRouteSimEnabledChanged`.
        StopSimulation();
        IsRouteSimEnabled = false;
    }

    private void OnIsRouteSimEnabledChanged()
    {
        // Disabling stops any running drive before `RouteSimEnabledChanged` is raised.
        if (!IsRouteSimEnabled) StopSimulation();
        RouteSimEnabledChanged?.Invoke(this, EventArgs.Empty);
    }

    private void SimulatedLocationDataSourceOnLocationChanged(object? sender, Esri.ArcGISRuntime.Location.Location e)
    {
        // Evaluated before the fix is published. Example: with 10 locations, index 9 gives 9 >= 9,
        // so the last fix is still raised and then the source is stopped.
        var isLastLocation = _simulatedLocationDataSource.CurrentLocationIndex >=
                             _simulatedLocationDataSource.Locations.Count - 1;
        _lastKnownLocation = ConvertToSimulatedLocation(e);
        LocationUpdated?.Invoke(this, _lastKnownLocation);
        if (isLastLocation) StopSimulation();
    }

    protected virtual ILocation? ConvertToSimulatedLocation(Esri.ArcGISRuntime.Location.Location e)
    {
        return e.ToGeoLocation(1);
    }
}
