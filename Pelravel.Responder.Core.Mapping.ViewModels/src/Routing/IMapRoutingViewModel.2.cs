using System.Collections.Generic;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

/// <summary>
/// Viewmodel encapsulating the process to create a route from a <see cref="NavigationRequest"/>.
/// </summary>
public interface IMapRoutingViewModel
{
    /// <summary>
    /// Gets the current state of this routing system.
    /// </summary>
    RoutingState State { get; }

    /// <summary>
    /// Gets the currently calculated route.
    /// </summary>
    /// <remarks>
    /// Value is unspecified when <seealso cref="State"/> is <see cref="RoutingState.Idle"/> or <see cref="RoutingState.Error"/> .
    /// </remarks>
    IRoute? Route { get; }

    /// <summary>
    /// Gets a list of maneuvers for this route.
    /// </summary>
    /// <remarks>
    /// Value is unspecified when not <see cref="RoutingState.Routing"/>. Subscribe to the <see cref="IRoute.GenerationSucceeded"/> event to get a callback
    /// when the value is updated.
    /// </remarks>
    IReadOnlyList<IRouteManeuver>? Maneuvers { get; }

    /// <summary>
    /// Gets the viewmodel for navigating the given route.
    /// </summary>
    /// <remarks>
    /// Value is unspecified when <seealso cref="State"/> is not <see cref="RoutingState.Navigating"/>.
    /// </remarks>
    IMapTrackingViewModel? Tracker { get; }

    /// <summary>
    /// Gets a command that processes the route, and transitions from <see cref="RoutingState.Routing"/> to <see cref="RoutingState.Navigating"/>.
    /// </summary>
    ActionCommand NavigateRouteCommand { get; }

    /// <summary>
    /// Gets a command that ends the route, and transitions to <see cref="RoutingState.Idle"/>.
    /// </summary>
    ActionCommand EndRouteCommand { get; }

    /// <summary>
    /// Processes the route, and transitions from <see cref="RoutingState.Routing"/> to <see cref="RoutingState.Navigating"/>.
    /// </summary>
    void NavigateRoute();

    /// <summary>
    /// Ends the route, and transitions from <see cref="RoutingState.Calculating"/>, <see cref="RoutingState.Routing"/> or
    /// <see cref="RoutingState.Navigating"/> to <see cref="RoutingState.Idle"/>.
    /// </summary>
    void EndRoute();
}
