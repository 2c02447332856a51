using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

/// <summary>
/// Tracking controller for <see cref="IMapRoutingViewModel"/>.
/// </summary>
public interface IMapTrackingViewModel
{
    /// <summary>
    /// Gets the current maneuver that the person being tracked is on.
    /// </summary>
    RouteManeuverViewModel? CurrentManeuver { get; }

    /// <summary>
    /// Gets a value indicating whether the viewmodel is currently determining if the person is on the exact right route.
    /// </summary>
    bool IsCalculating { get; }

    /// <summary>
    /// Gets a value indicating whether the viewmodel is currently auto panning AND tracking.
    /// </summary>
    bool IsAutoPanning { get; }

    /// <summary>
    /// Gets a command to resume auto panning and tracking.
    /// </summary>
    ActionCommand ResumeAutoPanningCommand { get; }

    /// <summary>
    /// Gets a command to end the current tracking.
    /// </summary>
    ActionCommand EndTrackingCommand { get; }

    /// <summary>
    /// Ends the tracking process.
    /// </summary>
    void EndTracking();
}
