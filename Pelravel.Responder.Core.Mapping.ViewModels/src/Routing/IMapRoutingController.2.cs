namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

/// <summary>
/// Controller that interfaces control between the map and routing action.
/// </summary>
public interface IMapRoutingController
{
    /// <summary>
    /// Gets the routing action associated with this controller.
    /// </summary>
    IMapRoutingAction RoutingAction { get; }

    /// <summary>
    /// Gets the current route
    /// </summary>
    IMapRoutingViewModel? CurrentRoute { get; }

    /// <summary>
    /// Constructs a route given a navigation request.
    /// </summary>
    /// <param name="navigationRequest">The navigation request that encodes the route.</param>
    void StartRoute(NavigationRequest navigationRequest);

    /// <summary>
    /// Stops the routing process
    /// </summary>
    void EndRoute();
}
