/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: follows a position
 * along a solved route. Each tracked position is snapped to the nearest place on the route, and is
 * on the route while it lies within a tolerance of that place; progress along the route and along
 * the nearest maneuver line is split there into traversed and remaining lines, with the remaining
 * distance in proportion to the length. The destination is approaching within a set distance left
 * and reached at the end of the route.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

namespace Esri.ArcGISRuntime.Navigation;

public class RouteTracker
{
    // No caller hands the engine a tolerance: plain figures, the widest on-route match and the
    // approach distance of the program's own tracker.
    private const double OnRouteToleranceMeters = 100;
    private const double ApproachingMeters = 500;

    private readonly Route _route;

    public RouteTracker(RouteResult routeResult, int routeIndex, bool skipCoordinateValidation)
    {
        _route = routeResult.Routes[routeIndex];
    }

    public event EventHandler<RouteTrackerTrackingStatusChangedEventArgs>? TrackingStatusChanged;

    public Task TrackLocationAsync(Location.Location location, CancellationToken cancellationToken)
    {
        if (location.Position is not { IsEmpty: false } position)
        {
            return Task.CompletedTask;
        }

        var routeProgress = TrackingProgress.Along(_route.RouteGeometry, _route.TotalLength, position);
        var maneuvers = _route.DirectionManeuvers
            .Select((maneuver, index) => (maneuver, index, proximity: maneuver.Geometry is Polyline line
                ? GeometryEngine.NearestCoordinate(line, position)
                : null))
            .Where(x => x.proximity != null)
            .MinBy(x => x.proximity!.Distance);
        var maneuverProgress = maneuvers.maneuver == null
            ? routeProgress
            : TrackingProgress.Along((Polyline)maneuvers.maneuver.Geometry, maneuvers.maneuver.Length, position);
        var remaining = routeProgress.RemainingDistance.Distance;
        var isOnRoute = GeometryEngine.DistanceGeodetic(position, routeProgress.Snapped, LinearUnits.Meters,
            AngularUnits.Degrees, GeodeticCurveType.Geodesic).Distance <= OnRouteToleranceMeters;
        var status = new TrackingStatus(
            remaining <= 0 ? DestinationStatus.Reached
                : remaining <= ApproachingMeters ? DestinationStatus.Approaching : DestinationStatus.NotReached,
            maneuvers.index,
            new Location.Location(isOnRoute ? routeProgress.Snapped : position, location.HorizontalAccuracy,
                location.Velocity, location.Course, location.IsLastKnown),
            routeProgress,
            maneuverProgress,
            isOnRoute);
        TrackingStatusChanged?.Invoke(this, new RouteTrackerTrackingStatusChangedEventArgs(status));
        return Task.CompletedTask;
    }
}

public class RouteTrackerTrackingStatusChangedEventArgs : EventArgs
{
    internal RouteTrackerTrackingStatusChangedEventArgs(TrackingStatus trackingStatus)
    {
        TrackingStatus = trackingStatus;
    }

    public TrackingStatus TrackingStatus { get; }
}

public class TrackingStatus
{
    internal TrackingStatus(DestinationStatus destinationStatus, int currentManeuverIndex,
        Location.Location displayLocation, TrackingProgress routeProgress, TrackingProgress maneuverProgress,
        bool isOnRoute)
    {
        DestinationStatus = destinationStatus;
        CurrentManeuverIndex = currentManeuverIndex;
        DisplayLocation = displayLocation;
        RouteProgress = routeProgress;
        ManeuverProgress = maneuverProgress;
        IsOnRoute = isOnRoute;
    }

    public DestinationStatus DestinationStatus { get; }

    public int CurrentManeuverIndex { get; }

    public Location.Location DisplayLocation { get; }

    public TrackingProgress RouteProgress { get; }

    public TrackingProgress ManeuverProgress { get; }

    public bool IsOnRoute { get; }
}

public class TrackingProgress
{
    private TrackingProgress(MapPoint snapped, Polyline traversedGeometry, Polyline remainingGeometry, double remainingMeters)
    {
        Snapped = snapped;
        TraversedGeometry = traversedGeometry;
        RemainingGeometry = remainingGeometry;
        RemainingDistance = new TrackingDistance(remainingMeters);
    }

    internal MapPoint Snapped { get; }

    public Polyline TraversedGeometry { get; }

    public Polyline RemainingGeometry { get; }

    public TrackingDistance RemainingDistance { get; }

    internal static TrackingProgress Along(Polyline line, double lengthMeters, MapPoint position)
    {
        var nearest = GeometryEngine.NearestCoordinate(line, position)!;
        var fraction = GeometryEngine.FractionAlong(line, nearest.Coordinate, double.PositiveInfinity);
        var points = line.Parts.SelectMany(x => x.Points).ToList();
        var before = line.Parts.Take(nearest.PartIndex).Sum(x => x.PointCount) + nearest.PointIndex + 1;
        return new TrackingProgress(nearest.Coordinate,
            new Polyline(points.Take(before).Append(nearest.Coordinate), line.SpatialReference),
            new Polyline(points.Skip(before).Prepend(nearest.Coordinate), line.SpatialReference),
            lengthMeters * (1 - fraction));
    }
}

public class TrackingDistance
{
    internal TrackingDistance(double distance)
    {
        Distance = distance;
    }

    /// <summary>
    /// In metres.
    /// </summary>
    public double Distance { get; }
}

public enum DestinationStatus
{
    NotReached,
    Approaching,
    Reached
}
