/*
 * Provides demo tooling that replaces the device position, either with a fixed custom location or
 * by driving an ArcGIS SimulatedLocationDataSource along a route polyline. Everything is gated:
 * custom locations need the demo tools feature, and route simulation needs IsRouteSimEnabled.
 * StatusUpdated and LocationUpdated report changes to consumers such as the map location service.
 * During a route run, a custom location is stored but not published; it becomes the last known
 * location once the simulation stops. Session start and end both switch route simulation off.
 */
using System;
using Esri.ArcGISRuntime.Location;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class MapRouteSimulationService : IMapRouteSimulationService, IMapLocationServiceCore, ISessionAware
{
    private readonly IFeatureService _featureService;
    private readonly SimulatedLocationDataSource _simulatedLocationDataSource;

    private ILocation _lastKnownLocation;
    private ILocation _customLocation;
    private string _destination;
    private bool _isRouteSimEnabled;

    public MapRouteSimulationService(IFeatureService featureService)
    {
        _featureService = featureService;
        _simulatedLocationDataSource = new SimulatedLocationDataSource();
        _simulatedLocationDataSource.LocationChanged += SimulatedLocationDataSourceOnLocationChanged;
    }

    public bool IsFeatureEnabled => _featureService.IsDemoToolsEnabled();

    /// <summary>
    /// Available while either a custom location exists or a route is being simulated; the map
    /// location service uses this to decide which source is active.
    /// </summary>
    public bool IsAvailable => _customLocation != null || IsSimulatingRoute;

    public bool IsRouteSimEnabled
    {
        get => _isRouteSimEnabled;

        set
        {
            // Reacts only to real changes, so assigning the current value does not stop a
            // simulation or raise RouteSimEnabledChanged.
            if (!Equals(_isRouteSimEnabled, value))
            {
                _isRouteSimEnabled = value;
                OnIsRouteSimEnabledChanged();
            }
        }
    }

    /// <summary>
    /// Starting counts too, so a data source that has been asked to start but has not finished
    /// starting is already treated as simulating.
    /// </summary>
    public bool IsSimulatingRoute => _simulatedLocationDataSource.Status
                                     is LocationDataSourceStatus.Starting or LocationDataSourceStatus.Started;

    public ILocation LastKnownLocation => _lastKnownLocation;
    public string Destination => _destination;

    public double IterationRate
    {
        get => _simulatedLocationDataSource.IterationRate;

        set => _simulatedLocationDataSource.IterationRate = value;
    }

    public event EventHandler StatusUpdated;
    public event EventHandler<ILocation> LocationUpdated;
    public event EventHandler RouteSimEnabledChanged;

    /// <summary>
    /// Default simulation parameters; subclasses can override them to change how the route is
    /// driven.
    /// </summary>
    protected virtual SimulationParameters GetSimulationParameters()
    {
        return new SimulationParameters();
    }

    public void StartSimulation(IRoute route)
    {
        if (!IsRouteSimEnabled)
        {
            return;
        }

        {
            var polyline = route.RouteGeometry;
            // A missing or empty route geometry returns silently, with no status event and no
            // destination change.
            if (polyline != null && !polyline.IsEmpty)
            {
                _destination = route.End?.Name;
                _simulatedLocationDataSource.SetLocationsWithPolyline(route.RouteGeometry, GetSimulationParameters());
                // StartAsync is not awaited; StatusUpdated is raised right after the start
                // request.
                _simulatedLocationDataSource.StartAsync();
                StatusUpdated?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public async void StopSimulation()
    {
        if (IsSimulatingRoute)
        {
            await _simulatedLocationDataSource.StopAsync();
        }

        _destination = null;
        // Falls back to the custom location, which may be null, so consumers return to the fixed
        // position or to no simulated position at all.
        _lastKnownLocation = _customLocation;
        StatusUpdated?.Invoke(this, EventArgs.Empty);
        LocationUpdated?.Invoke(this, _lastKnownLocation);
    }

    public void SetLocation(GeoCoordinate geoCoordinate, double bearing = 0.0)
    {
        if (!IsFeatureEnabled)
        {
            return;
        }

        _customLocation = geoCoordinate.ToSimulatedGeoLocation((float)bearing);
        // While a route runs, only the stored custom location changes; the simulated route
        // positions keep being published.
        if (!IsSimulatingRoute)
        {
            _lastKnownLocation = _customLocation;
            StatusUpdated?.Invoke(this, EventArgs.Empty);
            LocationUpdated?.Invoke(this, _lastKnownLocation);
        }
    }

    public void ResetLocation()
    {
        if (!IsFeatureEnabled)
        {
            return;
        }

        _customLocation = null;
        if (!IsSimulatingRoute)
        {
            _lastKnownLocation = null;
            // Only StatusUpdated is raised here; no null location is sent to LocationUpdated.
            StatusUpdated?.Invoke(this, EventArgs.Empty);
        }
    }


    virtual public void SessionStarted()
    {
        IsRouteSimEnabled = false;
    }

    virtual public void SessionEnding()
    {
        _customLocation = null;
        StopSimulation();
        // When route simulation was enabled, this setter also calls StopSimulation through
        // OnIsRouteSimEnabledChanged.
        IsRouteSimEnabled = false;
    }

    private void OnIsRouteSimEnabledChanged()
    {
        if (!IsRouteSimEnabled)
        {
            // Disabling route simulation ends any running simulation before listeners are told
            // about the change.
            StopSimulation();
        }

        RouteSimEnabledChanged?.Invoke(this, EventArgs.Empty);
    }

    private void SimulatedLocationDataSourceOnLocationChanged(object sender, Esri.ArcGISRuntime.Location.Location e)
    {
        // Checked before publishing, so the final position is still sent before stopping; for
        // example, with 10 locations the index 9 satisfies 9 >= 9 and the run stops after that
        // update.
        var isAtEnd = _simulatedLocationDataSource.CurrentLocationIndex >=
                      _simulatedLocationDataSource.Locations.Count - 1;
        _lastKnownLocation = ConvertToSimulatedLocation(e);
        LocationUpdated?.Invoke(this, _lastKnownLocation);
        if (isAtEnd)
        {
            StopSimulation();
        }
    }

    /// <summary>
    /// Subclasses can override how ArcGIS locations become simulated locations.
    /// </summary>
    protected virtual ILocation ConvertToSimulatedLocation(Esri.ArcGISRuntime.Location.Location e)
    {
        return e.ToGeoLocation(1f);
    }
}
