/*
 * Geodesic distance and bounds tests on map points. IsApproaching and IsWithinDistance compare a
 * geodesic distance in meters against a threshold. IsLocationWithinBounds checks a point against a
 * geometry's extent, optionally grown in meters by Expand.
 */
using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;

public static class DistanceExtensions
{
    public const int ApproachToleranceMeters = 500;

    public static bool IsApproaching(this MapPoint point1, MapPoint point2)
    {
        return point1.IsWithinDistance(point2, ApproachToleranceMeters);
    }

    public static bool IsWithinDistance(this MapPoint point1, MapPoint point2, double distanceInMeters)
    {
        // A null point on either side counts as not within distance, so callers with no snapped
        // location get false.
        if (point1 == null || point2 == null)
        {
            return false;
        }

        return point1.CalculateDistanceGeodetic(point2, LinearUnits.Meters) <= distanceInMeters;
    }

    public static bool IsLocationWithinBounds(this Geometry line, MapPoint location, double toleranceDistanceMeters = 0)
    {
        Envelope? boundary = line.Extent;
        if (boundary is null)
        {
            return false;
        }

        // Zero or negative tolerance uses the raw extent.
        if (toleranceDistanceMeters > 0)
        {
            boundary = boundary.Expand(toleranceDistanceMeters);
        }

        return boundary.Contains(location);
    }

    public static Envelope Expand(this Envelope boundary, double distanceMeters)
    {
        // Expand the current Envelope by the supplied value.

        GeoCoordinate minGeo = new GeoCoordinate(boundary.YMin, boundary.XMin);
        // Y is read as latitude and X as longitude, so the envelope is taken to be in geographic
        // degrees.
        GeoCoordinate maxGeo = new GeoCoordinate(boundary.YMax, boundary.XMax);

        // Buffer distance
        double d = Math.Sqrt(2 * distanceMeters * distanceMeters);

        // Move point by supplied distance and angle.
        minGeo = minGeo.Move(d, 225);
        // Moving the corners diagonally by √2·d shifts each by about d on both axes; for 100 m, d
        // ≈ 141.4 m, so the min corner moves about 100 m south and west and the max corner about
        // 100 m north and east.
        maxGeo = maxGeo.Move(d, 45);

        // Return result.
        return new Envelope(minGeo.Longitude, minGeo.Latitude, maxGeo.Longitude,maxGeo.Latitude, boundary.SpatialReference);
    }

    private static double CalculateDistanceGeodetic(this MapPoint point1, MapPoint point2, LinearUnit linearUnit)
    {
        var result = GeometryEngine.DistanceGeodetic(point1, point2, linearUnit, AngularUnits.Degrees,
            GeodeticCurveType.Geodesic);

        return result.Distance;
    }
}
