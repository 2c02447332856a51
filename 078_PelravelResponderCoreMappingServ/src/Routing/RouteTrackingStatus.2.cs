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
