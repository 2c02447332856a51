/*
 * Immutable snapshot of progress along a route or maneuver: the geometry still ahead, the geometry
 * already driven, and the distance left in meters.
 */
using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RouteTrackingProgress : IRouteTrackingProgress
{
    public Polyline RemainingGeometry { get; init; }

    public Polyline TraversedGeometry { get; init; }

    public double RemainingDistanceMeters { get; init; }

    /// <summary>
    /// Each access builds new empty Web Mercator lines, and the remaining distance stays at its
    /// default of zero.
    /// </summary>
    public static RouteTrackingProgress Empty => new()
    {
        RemainingGeometry = RouteExtensions.EmptyLine,
        TraversedGeometry = RouteExtensions.EmptyLine,
    };
}
