/*
 * Plans a route to a requested destination, draws it on its own graphics overlay and can hand it
 * to a tracking view model for navigation. Initialize must run before planning or Destroy, because
 * it supplies the map controller and places the overlay in its collection. Each plan cancels the
 * one before it. A successful solve replaces the router, route, maneuvers and graphics together
 * and moves State from Calculating to Planned, while a failure moves it to Error. NavigateRoute
 * reuses the planned router and graphics, and EndRoute only raises EndRouteRequested.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.UI;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Colors;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;

/// <summary>
/// The map routing view model
/// </summary>
public class MapRoutingViewModel : ViewModelBase, IMapRoutingViewModel, IParameterized<MapController>, IDestructible
{
    private const string RouteFill = "accent-light-blue";
    private const string RouteStroke = "stroke-level-4";

    private readonly ILogger<MapRoutingViewModel> _logger;
    private readonly IRoutingService _routingService;
    private readonly IMapRouteSimulationService _routeSimulationService;
    private readonly ILightDarkModeViewModel _lightDarkMode;
    private readonly IParameterizedFactory _parameterizedFactory;

    /// <summary>
    /// Stays null until Initialize, yet PlanRouteAsync and Destroy both dereference it.
    /// </summary>
    private MapController _controller = null!;
    private readonly GraphicsOverlay _graphicsOverlay;
    /// <summary>
    /// Created on each successful plan and passed to the tracker, so both work on the same four
    /// graphics.
    /// </summary>
    private MapRouteGraphics? _routeGraphic;

    private RoutingState _state;

    private IRoute? _route;

    private IRouter? _router;

    private IReadOnlyList<IRouteManeuver>? _maneuvers;

    private ActionCommand? _navigateRouteCommand;

    private ActionCommand? _endRouteCommand;

    private MapTrackingViewModel? _tracker;
    /// <summary>
    /// Belongs to the latest PlanRouteAsync call. Replacing it cancels the token that an earlier,
    /// still-running solve is waiting on.
    /// </summary>
    private CancellationTokenSource? _cancellationSource;
    private bool _isDestroyed;

    /// <inheritdoc />
    public event EventHandler? EndRouteRequested;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="routingService"></param>
    /// <param name="routeSimulationService"></param>
    /// <param name="lightDarkMode"></param>
    /// <param name="parameterizedFactory"></param>
    public MapRoutingViewModel
    (
        ILogger<MapRoutingViewModel> logger,
        IRoutingService routingService,
        IMapRouteSimulationService routeSimulationService,
        ILightDarkModeViewModel lightDarkMode,
        IParameterizedFactory parameterizedFactory
    )
    {
        _logger = logger;
        _routingService = routingService;
        _routeSimulationService = routeSimulationService;
        _lightDarkMode = lightDarkMode;
        _parameterizedFactory = parameterizedFactory;

        _graphicsOverlay = new GraphicsOverlay();
    }

    /// <inheritdoc />
    public void Initialize(MapController controller)
    {
        _controller = controller;
        // Index 0 places the route below the overlays already present, and the graphics layer
        // controller's tap search, which walks from the end, reaches it last.
        _controller.GraphicOverlays.Insert(0, _graphicsOverlay);
    }

    /// <summary>
    /// The State
    /// </summary>
    public RoutingState State
    {
        get => _state;
        private set => SetProperty(ref _state, value);
    }


    /// <summary>
    /// The calculated route
    /// </summary>
    public IRoute? Route
    {
        get => _route;
        private set
        {
            if (SetProperty(ref _route, value))
            {
                // Only a command that already exists needs notifying. One built later evaluates
                // CanNavigateRoute fresh.
                _navigateRouteCommand?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Collection of maneuvers with exit signs
    /// </summary>
    public IReadOnlyList<IRouteManeuver>? Maneuvers
    {
        get => _maneuvers;
        private set => SetProperty(ref _maneuvers, value);
    }

    /// <summary>
    /// The tracker
    /// </summary>
    public IMapTrackingViewModel? Tracker => _tracker;

    /// <summary>
    /// Command to navigate to location
    /// </summary>
    public ActionCommand NavigateRouteCommand => _navigateRouteCommand ??= new ActionCommand
    (
        NavigateRoute,
        CanNavigateRoute
    );

    /// <summary>
    /// Command to end route
    /// </summary>
    public ActionCommand EndRouteCommand => _endRouteCommand ??= new ActionCommand
    (
        EndRoute
    );

    /// <inheritdoc />
    public Task PlanRouteAsync
    (
        NavigationRequest navigationRequest
    )
    {
        // The token is created before any await, so a second call cancels the first one at once.
        var token = NewCancellationToken();
        return PlanRouteAsync(navigationRequest, token);
    }

    private async Task PlanRouteAsync
    (
        NavigationRequest navigationRequest,
        CancellationToken token
    )
    {
        State = RoutingState.Calculating;

        _logger.LogInformation("Mapping: Start planning route");

        var routeStop = new RouteStop(navigationRequest.Destination)
        {
            Name = navigationRequest.DestinationName
        };

        var router = _routingService.CreateRouter(routeStop);
        var routeResult = await router.SolveAsync(token);

        // A cancelled solve leaves State at Calculating and disposes only the router it created,
        // because a newer plan or Destroy now owns the outcome.
        if (routeResult.IsError)
        {
            if (routeResult.RouteError != RouteError.Cancelled)
            {
                _logger.LogInformation("Mapping: Error planning route");
                State = RoutingState.Error;
            }

            router.Dispose();
            return;
        }

        _logger.LogInformation("Mapping: Success planning route");

        // A route from an earlier plan is released and taken off the map before the new one.
        _router?.Dispose();
        _route?.Dispose();
        _routeGraphic?.Destroy();
        _graphicsOverlay.Graphics.Clear();

        _router = router;
        // The null-forgiving operators rely on every non-error result carrying a route.
        Route = routeResult.Route!;

        // The simulation starts as soon as the route is known, not when navigation begins.
        StartTrackingRouteIfEnabled(routeResult.Route!);

        // Drops the first maneuver. Three maneuvers give a list of two, and a single maneuver
        // gives an empty list.
        Maneuvers = routeResult.Route!.Maneuvers.Skip(1).ToList();

        // Fill and stroke follow the light/dark theme by name. The past colours are fixed to
        // transparent, so travelled parts drop out of sight.
        _routeGraphic = new MapRouteGraphics
        (
            Route,
            new DynamicColorResource(_lightDarkMode, RouteFill),
            new DynamicColorResource(_lightDarkMode, RouteStroke),
            new DynamicColorResource(System.Drawing.Color.Transparent),
            new DynamicColorResource(System.Drawing.Color.Transparent)
        );

        // The overlay was cleared above, so it now holds exactly the four new graphics.
        _graphicsOverlay.Graphics.AddRange(_routeGraphic);

        State = RoutingState.Planned;

        // Not awaited, so planning completes without waiting for the map to recentre.
        _ = _controller.ViewpointControllerInternal.SetMapCenterAsync(routeResult.Route!.RouteGeometry!, 100d);
    }

    private bool CanNavigateRoute()
    {
        return _router != null && _route != null;
    }

    /// <summary>
    /// Navigates the route
    /// </summary>
    public void NavigateRoute()
    {
        // The _isDestroyed check stops a command that arrives after Destroy. The route checks
        // repeat CanNavigateRoute for direct calls.
        if (_router != null && _route != null && _isDestroyed == false)
        {
            _logger.LogInformation("Mapping: Start navigating route");

            // A second navigate replaces the tracker and destroys the old one first.
            _tracker?.Destroy();
            _tracker = _parameterizedFactory.Create<MapTrackingViewModel, MapController>(_controller);
            // Sending the tracker's end request through EndRoute leaves owners one event to
            // handle.
            _tracker.EndTrackingRequested += (_, _) =>
            {
                EndRoute();
            };
            _tracker.StartNavigating(_router, _routeGraphic!);

            // Tracker has no setter, so its change is announced here by hand.
            RaisePropertyChanged(nameof(Tracker));

            State = RoutingState.Navigating;
        }
    }

    /// <summary>
    /// Ends the route
    /// </summary>
    public void EndRoute()
    {
        EndRouteRequested?.Invoke(this, EventArgs.Empty);
    }

    private void StartTrackingRouteIfEnabled(IRoute route)
    {
        if (_routeSimulationService.IsRouteSimEnabled)
        {
            _routeSimulationService.StartSimulation(route);
        }
    }

    private CancellationToken NewCancellationToken()
    {
        _cancellationSource?.Cancel();

        _cancellationSource = new CancellationTokenSource();
        return _cancellationSource.Token;
    }

    /// <inheritdoc />
    public void Destroy()
    {
        // Set before anything is released, so NavigateRoute refuses to build a tracker during or
        // after teardown.
        _isDestroyed = true;

        if (_cancellationSource != null)
        {
            _cancellationSource.Cancel();
            _cancellationSource.Dispose();
        }

        // Called whether or not any plan started a simulation.
        _routeSimulationService.StopSimulation();

        _tracker?.Destroy();
        _router?.Dispose();
        _route?.Dispose();

        _routeGraphic?.Destroy();

        // Reverses the Insert done in Initialize.
        _controller.GraphicOverlays.Remove(_graphicsOverlay);
    }
}
