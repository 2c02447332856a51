/*
 * Owns the routing lifecycle for a map controller: at most one active MapRoutingViewModel, plus
 * the MapRoutingAction that starts routes. Initialize must run before RoutingAction is read,
 * because the factory builds the action there with the map controller as its parameter. StartRoute
 * replaces any current route, subscribes to its end request and starts planning. EndRoute, called
 * by callers or triggered by the route itself, unsubscribes, destroys and clears the route,
 * raising a CurrentRoute change each time.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;

/// <summary>
/// The Map Routing Controller
/// </summary>
public class MapRoutingController : BaseChildController, IMapRoutingController
{
    private readonly ILogger<MapRoutingController> _logger;

    private readonly IParameterizedFactory _parameterizedFactory;

    /// <summary>
    /// Null while no route is active; only StartRoute and EndRoute write it.
    /// </summary>
    private MapRoutingViewModel? _currentRoute;
    private MapRoutingAction? _routingAction;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="parameterizedFactory"></param>
    public MapRoutingController
    (
        ILogger<MapRoutingController> logger,
        IParameterizedFactory parameterizedFactory
    )
    {
        _logger = logger;
        _parameterizedFactory = parameterizedFactory;
    }

    /// <inheritdoc />
    public override void Initialize(MapController controller)
    {
        base.Initialize(controller);

        _routingAction = _parameterizedFactory.Create<MapRoutingAction, MapController>(controller);
    }

    /// <summary>
    /// Map routing action
    /// </summary>
    public IMapRoutingAction RoutingAction => _routingAction!;

    /// <summary>
    /// The current route
    /// </summary>
    public IMapRoutingViewModel? CurrentRoute => _currentRoute;

    /// <summary>
    /// Starts a route to the specified destination
    /// </summary>
    /// <param name="navigationRequest"></param>
    public void StartRoute(NavigationRequest navigationRequest)
    {
        // Ending first ensures the previous route is unsubscribed and destroyed before it is
        // replaced.
        EndRoute();

        _logger.LogInformation("Mapping: Starting route navigation");

        _currentRoute = _parameterizedFactory.Create<MapRoutingViewModel, MapController>(Controller);
        _currentRoute.EndRouteRequested += CurrentRouteOnEndRouteRequested;
        // Planning is started here and not awaited, so CurrentRoute is published while planning
        // may still be under way.
        _currentRoute.PlanRouteAsync(navigationRequest);

        RaisePropertyChanged(nameof(CurrentRoute));
    }

    /// <summary>
    /// Ends the current route
    /// </summary>
    public void EndRoute()
    {
        if (_currentRoute == null)
        {
            return;
        }

        _logger.LogInformation("Mapping: Ending route navigation");

        // Detaching before Destroy stops an end request raised during teardown from re-entering
        // EndRoute.
        _currentRoute.EndRouteRequested -= CurrentRouteOnEndRouteRequested;
        _currentRoute?.Destroy();
        _currentRoute = null;

        RaisePropertyChanged(nameof(CurrentRoute));
    }

    /// <summary>
    /// Lets the route end itself through the same cleanup path that callers use.
    /// </summary>
    private void CurrentRouteOnEndRouteRequested(object? sender, EventArgs e)
    {
        EndRoute();
    }

    /// <inheritdoc />
    public override void Destroy()
    {
        base.Destroy();
        // The route is ended before the action is destroyed; the action is created only in
        // Initialize, so it is null if Initialize never ran.
        EndRoute();
        _routingAction?.Destroy();
    }
}
