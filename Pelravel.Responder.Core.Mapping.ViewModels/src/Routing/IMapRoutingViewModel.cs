/*
 * One calculated route as the view sees it: its RoutingState, the route itself, its ordered
 * maneuvers and its tracker. Commands and matching methods start navigation or end the route, and
 * StateChanged signals each change of state.
 */
using Pelravel.Responder.Core.Mapping.Services.Routing;
using System.Windows.Input;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

public interface IMapRoutingViewModel {
    event EventHandler StateChanged;

    RoutingState State {
        get;
    }

    IRoute Route {
        get;
    }

    IReadOnlyList<IRouteManeuver> Maneuvers {
        get;
    }

    IMapTrackingViewModel Tracker {
        get;
    }

    ICommand NavigateRouteCommand {
        get;
    }

    ICommand EndRouteCommand {
        get;
    }

    void NavigateRoute();

    void EndRoute();
}
