/*
 * Starts and ends routes, exposes the current route and the routing action, and signals changes of
 * state.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

public interface IMapRoutingController
{
    event EventHandler StateChange;

    IMapRoutingAction RoutingAction { get; }

    IMapRoutingViewModel CurrentRoute { get; }

    void StartRoute(NavigationRequest navigationRequest);

    void EndRoute();
}
