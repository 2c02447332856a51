/*
 * Matches a vehicle location to route maneuvers and derives courses and arrival status.
 * FindManeuverProximity keeps polyline maneuvers whose tolerant bounding box holds the position
 * and projects each into the location's spatial reference to find the nearest coordinate. It keeps
 * those within a clamped accuracy distance and the heading tolerance, then returns the nearest.
 * The GetCourse overloads normalize azimuths and headings to 0–360 degrees so
 * AreBearingsWithinThreshold can compare them.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.Tasks.Geocoding;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;

public static partial class RouteExtensions
{
    public const double BearingToleranceDegrees = 150;
    public const double MinHorizontalToleranceMeters = 30;
    public const double MaxHorizontalToleranceMeters = 100;

    public static RouteManeuverProximity FindManeuverProximity(
        this IEnumerable<IRouteManeuver> maneuvers, Esri.ArcGISRuntime.Location.Location location)
    {
        // The bounding box test runs first, so projection and the nearest-coordinate search only
        // run for maneuvers near the position; MinBy then picks the candidate whose nearest
        // coordinate is closest.
        return maneuvers.OfType<RouteManeuver>()
            .Where(x => x.DirectionManeuver.Geometry is Polyline)
            .Where(x => x.BoundingBoxWithTolerance.Contains(location.Position))
            .Select(x => CreateManeuverProximity(x, location))
            .Where(x => IsManeuverOnRoute(x, location))
            .MinBy(x => x.Proximity!.Distance);
    }

    public static IEnumerable<IRouteManeuver> GetCurrentAndNextManeuver(this IRoute route, int currentIndex)
    {
        // Yields nothing for a negative index, only the current maneuver at the last index, and
        // otherwise the current and next maneuvers.
        if (currentIndex >= 0 && currentIndex < route.Maneuvers.Count)
        {
            yield return route.Maneuvers[currentIndex];
        }

        if (currentIndex >= 0 && currentIndex + 1 < route.Maneuvers.Count)
        {
            yield return route.Maneuvers[currentIndex + 1];
        }
    }

    public static RouteDirectionStatus DetermineStatus(this RouteManeuver maneuver, MapPoint? snappedLocation,
        MapPoint? destination)
    {
        // Reached needs an exact point match on the destination maneuver; being merely near gives
        // Approaching, within 500 m.
        if (maneuver.IsDestination && Equals(snappedLocation, destination))
        {
            return RouteDirectionStatus.Reached;
        }

        // A null snapped location or destination fails this check and falls through to NotReached.
        if (snappedLocation.IsApproaching(destination))
        {
            return RouteDirectionStatus.Approaching;
        }

        return RouteDirectionStatus.NotReached;
    }

    public static bool IsManeuverOnRoute(this RouteManeuverProximity routeManeuverProximity, Esri.ArcGISRuntime.Location.Location location)
    {
        // The null check comes first because the distance and course checks dereference Proximity.
        return routeManeuverProximity.Proximity != null &&
               routeManeuverProximity.IsManeuverWithinDistance(location) &&
               routeManeuverProximity.ManeuverMatchesBearing(location);
    }

    public static bool IsManeuverWithinDistance(this RouteManeuverProximity routeManeuverProximity, Esri.ArcGISRuntime.Location.Location location)
    {
        double toleranceMeters = CalculateManeuverToleranceMeters(location);
        return routeManeuverProximity.Proximity!.Coordinate.IsWithinDistance(location.Position, toleranceMeters);
    }

    private static double CalculateManeuverToleranceMeters(Esri.ArcGISRuntime.Location.Location location)
    {
        // Clamps the reported accuracy to 30–100 m: 12 m gives 30, 60 gives 60 and 250 gives 100.
        return Math.Min(Math.Max(location.HorizontalAccuracy, MinHorizontalToleranceMeters), MaxHorizontalToleranceMeters);
    }

    public static bool ManeuverMatchesBearing(this RouteManeuverProximity routeManeuverProximity, Esri.ArcGISRuntime.Location.Location location)
    {
        // A location with no course cannot be checked by heading, so it passes.
        if (double.IsNaN(location.Course))
        {
            return true;
        }

        var maneuverCourse = routeManeuverProximity.GetCourse();

        return AreBearingsWithinThreshold(location.GetCourse(), maneuverCourse, BearingToleranceDegrees);
    }

    public static bool AreBearingsWithinThreshold(double bearing1, double bearing2, double threshold)
    {
        double angleDifference = Math.Abs(bearing1 - bearing2);
        // Takes the shorter way round the circle: 350 and 10 differ by 340, giving 20; with the
        // 150 degree tolerance only near-opposite headings fail.
        return (angleDifference > 180 ? 360 - angleDifference : angleDifference) <= threshold;
    }

    public static double GetCourse(this RouteManeuverProximity routeManeuverProximity)
    {
        var partIndex = routeManeuverProximity.Proximity!.PartIndex;
        var part = routeManeuverProximity.Maneuver.Geometry!.Parts.ElementAt(partIndex);
        var pointIndex = routeManeuverProximity.Proximity.PointIndex;
        // At the last vertex the previous vertex is used instead, so index 2 of a three-point part
        // pairs with index 1.
        var nextPointIndex = pointIndex + 1 < part.PointCount ? pointIndex + 1 : pointIndex - 1;

        MapPoint point = part.Points[pointIndex];
        MapPoint nextPoint = part.Points[nextPointIndex];

        // IMPORTANT- positive course is backwards if moving backwards along the line
        return nextPointIndex > pointIndex ? point.GetCourse(nextPoint) : nextPoint.GetCourse(point);
    }

    public static double GetCourse(this MapPoint? beginPoint, MapPoint? endPoint)
    {
        if (beginPoint == null || endPoint == null)
        {
            // Missing points give a course of 0.
            return 0;
        }

        double course = GeometryEngine.DistanceGeodetic(beginPoint, endPoint, LinearUnits.Meters,
            AngularUnits.Degrees, GeodeticCurveType.Geodesic).Azimuth1;

        // Azimuth1 can be negative, so -90 becomes 270 to match the 0–360 range of the other
        // overloads.
        if (course < 0)
        {
            course += 360;
        }

        return course;
    }

    public static double GetCourse(this Esri.ArcGISRuntime.Location.Location location)
    {
        double course = location.Course;

        // Negative courses are shifted into 0–360 so they compare directly with maneuver courses.
        if (course < 0)
        {
            course += 360;
        }

        return course;
    }

    private static RouteManeuverProximity CreateManeuverProximity(RouteManeuver maneuver, Esri.ArcGISRuntime.Location.Location location)
    {
        ProximityResult? result = null;

        // With no geometry or no spatial reference on the position, Proximity stays null and
        // IsManeuverOnRoute drops the maneuver.
        if ((maneuver.Geometry != null) && (location?.Position.SpatialReference is not null))
        {
            // must project to be in the same spatial reference as the location for GeometryEngine ops
            Geometry? projectedGeometry = GeometryEngine.Project(maneuver.Geometry, location!.Position.SpatialReference);

            result = GeometryEngine.NearestCoordinate(projectedGeometry, location.Position);
        }
        
        return new RouteManeuverProximity
        {
            Maneuver = maneuver,
            Proximity = result
        };
    }
}
