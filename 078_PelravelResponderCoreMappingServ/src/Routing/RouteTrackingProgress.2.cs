using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RouteTrackingProgress : IRouteTrackingProgress
{
    public static RouteTrackingProgress Empty => new()
    {
        RemainingGeometry = RouteExtensions.EmptyLine,
        TraversedGeometry = RouteExtensions.EmptyLine
    };

    public Polyline RemainingGeometry { get; init; }
    public Polyline TraversedGeometry { get; init; }
    public double RemainingDistanceMeters { get; init; }
    
}
