/*
 * Live tracking along a route: the current maneuver, whether a calculation is running, whether
 * auto-panning is on, and commands to resume auto-panning or stop tracking.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

public interface IMapTrackingViewModel {
    RouteManeuverViewModel CurrentManeuver {
        get;
    }

    bool IsCalculating {
        get;
    }

    bool IsAutoPanning {
        get;
    }

    ICommand ResumeAutoPanningCommand {
        get;
    }

    ICommand EndTrackingCommand {
        get;
    }

    void EndTracking();
}
