/*
 * Runs the shared tracking cycle for route trackers. Initialize binds a router, listens for found
 * routes, and either starts on the router's latest route or asks it to solve one. Starting a route
 * resets the on-route and recalculating state, calls the subclass's OnStartTrackingRoute, then
 * starts a location queuer that feeds OnLocationUpdatedAsync. That method passes each ArcGIS
 * location to the subclass and then records the last on-route position. Subclasses report back
 * through OnTrackingStatusChange, whose flag changes cancel or start router solves; each newly
 * found route restarts tracking.
 */
using Esri.ArcGISRuntime.Navigation;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

/// <summary>
/// Base class for route events.
/// </summary>
public abstract class BaseRouteTracker : ViewModelBase, IParameterized<IRouter>, IRouteTracker
{
    /// <summary>
    /// Distance the current location must exceed from the last on-route location before
    /// ShouldCalculateRoute returns true.
    /// </summary>
    private const double ReRouteThresholdMetres = 10.0;


    // Locking Object
    protected readonly object _lock = new();

    // Members
    private bool _isOnRoute = true;
    /// <summary>
    /// Created once in the constructor; started on each route start and stopped on each stop.
    /// </summary>
    private readonly ILocationQueuer _locationQueuer;

    private IRouter? _router;
    private IRoute? _route;
    private ILocation? _currentLocation;
    /// <summary>
    /// Reset to null at each route start, then set by UpdateLastOnRouteLocation; serves as the
    /// anchor for the re-route distance check.
    /// </summary>
    private ILocation? _lastOnRouteLocation;
    private bool _isReCalculating;

    protected abstract void OnStartTrackingRoute(IRoute route);

    public abstract Task OnArcGisLocationUpdatedAsync(Esri.ArcGISRuntime.Location.Location location, CancellationToken cancellationToken);

    //
    // Constructors
    //

    /// <summary>
    /// Constructor
    /// </summary>
    protected BaseRouteTracker(ILocationQueuerService locationQueuerService)
    {
        // Binds OnLocationUpdatedAsync as the queuer's callback, so every queued location enters
        // through that method.
        _locationQueuer = locationQueuerService.CreateQueuer(OnLocationUpdatedAsync);
    }

    //
    // Public Events
    //

   public event EventHandler<RouteTrackingEventArgs> TrackingStatusChanged; 

    /// <summary>
    /// Forwards subscriptions straight to the router, so Initialize must have set Router before
    /// anyone subscribes.
    /// </summary>
    public event EventHandler<RouterEventArgs> RouterStateChanged
    {
        add => Router.StateChanged += value;
        remove => Router.StateChanged -= value;
    }

    //
    // Public Properties
    //

    /// <summary>
    /// Router.
    /// </summary>
    protected IRouter Router
    {
        get
        {
            lock (_lock)
            {
                // Returns null before Initialize despite the non-null type.
                return _router!;
            }
        }
        private set
        {
            lock (_lock)
            {
                _router = value;
            }
        }
    }

    /// <summary>
    /// Route
    /// </summary>
    public IRoute? Route
    {
        get
        {
            lock (_lock)
            {
                return _route;
            }
        }
        private set
        {
            lock (_lock)
            {
                _route = value;
            }
        }
    }

    /// <summary>
    /// On Route.
    /// </summary>
    public bool IsOnRoute
    {
        get
        {
            lock (_lock)
            {
                return _isOnRoute;
            }
        }
        private set
        {
            bool hasChanged = false;

            lock (_lock)
            {
                if (_isOnRoute != value)
                {
                    // hasChanged takes the new value, so CancelSolve runs only when the flag flips
                    // from false to true, meaning a pending solve is cancelled on returning to the
                    // route; a flip to false triggers nothing.
                    hasChanged = value;
                    _isOnRoute = value;
                }
            }

            if (hasChanged)
            {
                // Called outside the lock.
                Router!.CancelSolve();
            }
        }
    }

    /// <summary>
    /// Recalculating route.
    /// </summary>
    public bool IsReCalculating
    {
        get => _isReCalculating;
        private set
        {
            bool hasChanged = false;

            lock (_lock)
            {
                if (_isReCalculating != value)
                {
                    // As with IsOnRoute, only a false-to-true flip starts a solve. A run of
                    // off-route statuses with IsCalculating true therefore requests one solve, not
                    // one per location.
                    hasChanged = value;
                    _isReCalculating = value;
                }
            }
            if (hasChanged)
            {
                Router.StartSolve(true);
            }
        }
    }

    protected bool ShouldCalculateRoute()
    {
        lock(_lock)
        {
            // False right after a route starts or before any location arrives, because one of the
            // two locations is still null.
            if (_currentLocation == null || _lastOnRouteLocation == null)
            {
                return false;
            }

            // Example: last on-route point 15 m from the current one gives true; 8 m gives false.
            return _lastOnRouteLocation.DistanceInMeters(_currentLocation) > ReRouteThresholdMetres;   
        }
    }

    //
    // Public Methods
    //

    /// <summary>
    /// Starts tracking the route associated with the router action.
    /// </summary>
    public void Initialize(IRouter router)
    {
        Router = router;

        router.StateChanged += RouterOnStateChanged;

        // If the router already holds a route, tracking starts at once. Otherwise a solve is
        // requested and tracking begins when RouterOnStateChanged sees RouteFound.
        IRoute? route = router.State.LatestFoundRoute;

        if (route != null)
        {
            StartTrackingRoute(route);
        }
        else
        {
            router.StartSolve(true);
        }
    }

    /// <summary>
    /// Update navigation mode on router state change.
    /// </summary>
    private void RouterOnStateChanged(object? sender, RouterEventArgs e)
    {
        // Every found route, including re-solves started by IsReCalculating, stops current
        // tracking and restarts on the new route.
        if (e.RouteFound)
        {
            StopTrackingRoute();
            StartTrackingRoute(e.State.LatestFoundRoute!);
        }
    }

    /// <summary>
    /// Start tracking route.
    /// </summary>
    private void StartTrackingRoute(IRoute route)
    {
        Route = route;
        // Setting IsOnRoute to true cancels a solve if it was previously false. Clearing
        // IsReCalculating lets a later off-route status request a fresh solve.
        IsOnRoute = true;
        IsReCalculating = false;
        _lastOnRouteLocation = null;

        // Subclass setup runs before the queuer starts, which may immediately deliver the last
        // known location.
        OnStartTrackingRoute(route);

        // Start the location queuer.
        _locationQueuer.Start(queueLastKnownLocation: true);
    }

    /// <summary>
    /// Stop tracking route.
    /// </summary>
    protected virtual void StopTrackingRoute()
    {
        // Subclasses override this to detach their own state after calling the base.
        _locationQueuer.Stop();
    }

    //
    // Event handlers
    //

    public async Task OnLocationUpdatedAsync(ILocation location, CancellationToken cancellationToken)
    {
        // Recorded even when conversion fails. The subclass and the on-route anchor are updated
        // only for locations that convert.
        _currentLocation = location;
        Esri.ArcGISRuntime.Location.Location?  arcGisLocation = location.ToLocation();
        if (arcGisLocation != null)
        {
            await OnArcGisLocationUpdatedAsync(arcGisLocation, cancellationToken);
            // Runs after the subclass has processed this location, so _isOnRoute already reflects
            // the status for it.
            UpdateLastOnRouteLocation(location);
        }
    }

    private void UpdateLastOnRouteLocation(ILocation location)
    {
        lock (_lock)
        {
            // While off route the anchor stays fixed at the last on-route point, so the distance
            // to the current location grows as the unit moves away. A null anchor is seeded even
            // when off route.
            if (_isOnRoute || _lastOnRouteLocation == null)
            {
                _lastOnRouteLocation = location;
            }
        }
    }
    
    protected void OnTrackingStatusChange(RouteTrackingStatus status)
    {
        // The flags are updated, which may cancel or start a solve, before listeners receive the
        // status.
        IsOnRoute = status.IsOnRoute;
        IsReCalculating = status.IsCalculating;
        TrackingStatusChanged?.Invoke(this, new RouteTrackingEventArgs(status));
    }

    public virtual void Dispose()
    {
        // Uses the field directly, so disposing before Initialize skips the router.
        if (_router != null) _router.StateChanged -= RouterOnStateChanged;
        _locationQueuer.Dispose();
        StopTrackingRoute();
    }
}
