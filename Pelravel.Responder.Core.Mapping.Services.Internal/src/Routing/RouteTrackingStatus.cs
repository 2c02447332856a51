/*
 * Immutable tracking snapshot with the current maneuver index, destination status, progress for
 * the whole route and for the current maneuver, the location to display, and on-route and
 * calculating flags.
 */
using Esri.ArcGISRuntime.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RouteTrackingStatus : IRouteTrackingStatus
{
    public int CurrentManeuverIndex { get; init; }

    public RouteDirectionStatus DestinationStatus { get; init; }

    public IRouteTrackingProgress RouteProgress { get; init; }

    public IRouteTrackingProgress ManeuverProgress { get; init; }
    public Esri.ArcGISRuntime.Location.Location DisplayLocation { get; init; }

    public bool IsOnRoute { get; init; }
    public bool IsCalculating { get; init; }
}
