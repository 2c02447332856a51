/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the geometry
 * operations the program calls, computed for real. Projection converts between WGS 84 and
 * spherical Web Mercator. Geodetic distances and azimuths are great-circle figures on a sphere of
 * the Earth's mean radius. Nearest-coordinate, fraction-along and containment work in the plane of
 * the shape's own coordinate system, after projecting the other operand into it.
 */
namespace Esri.ArcGISRuntime.Geometry;

public static class GeometryEngine
{
    private const double WebMercatorRadiusMeters = 6378137;
    private const double EarthMeanRadiusMeters = 6371008.8;
    private const double Tolerance = 1e-9;

    public static Geometry Project(Geometry geometry, SpatialReference outputSpatialReference)
    {
        var from = geometry.SpatialReference;
        if (from is null || from.Equals(outputSpatialReference))
        {
            return geometry;
        }

        Func<MapPoint, MapPoint> transform = (from.Wkid, outputSpatialReference.Wkid) switch
        {
            (4326, 3857) => ToWebMercator,
            (3857, 4326) => ToWgs84,
            _ => throw new NotSupportedException(
                $"Projection from {from.Wkid} to {outputSpatialReference.Wkid} is not supported.")
        };
        return geometry.Transform(transform, outputSpatialReference);
    }

    public static GeodeticDistanceResult DistanceGeodetic(MapPoint point1, MapPoint point2, LinearUnit distanceUnit,
        AngularUnit azimuthUnit, GeodeticCurveType curveType)
    {
        var start = (MapPoint)Project(point1, SpatialReferences.Wgs84);
        var end = (MapPoint)Project(point2, SpatialReferences.Wgs84);
        var latitude1 = ToRadians(start.Y);
        var latitude2 = ToRadians(end.Y);
        var deltaLongitude = ToRadians(end.X - start.X);

        var sinHalfLatitude = Math.Sin((latitude2 - latitude1) / 2);
        var sinHalfLongitude = Math.Sin(deltaLongitude / 2);
        var a = sinHalfLatitude * sinHalfLatitude
                + Math.Cos(latitude1) * Math.Cos(latitude2) * sinHalfLongitude * sinHalfLongitude;
        var distanceMeters = 2 * EarthMeanRadiusMeters * Math.Asin(Math.Min(1, Math.Sqrt(a)));

        var azimuth = Math.Atan2(Math.Sin(deltaLongitude) * Math.Cos(latitude2),
            Math.Cos(latitude1) * Math.Sin(latitude2)
            - Math.Sin(latitude1) * Math.Cos(latitude2) * Math.Cos(deltaLongitude));

        return new GeodeticDistanceResult(distanceMeters / distanceUnit.MetersPerUnit,
            ToDegrees(azimuth) / azimuthUnit.DegreesPerUnit);
    }

    /// <summary>
    /// The nearest place on the shape to the point, or null when either is empty.
    /// </summary>
    public static ProximityResult? NearestCoordinate(Geometry geometry, MapPoint point)
    {
        if (geometry.IsEmpty || point.IsEmpty)
        {
            return null;
        }

        var target = ProjectInto(point, geometry);
        var parts = geometry is Multipart multipart
            ? multipart.Parts.Select(x => x.Points)
            : [geometry.Vertices.ToList()];

        ProximityResult? nearest = null;
        var partIndex = 0;
        foreach (var points in parts)
        {
            for (var pointIndex = 0; pointIndex < Math.Max(1, points.Count - 1); pointIndex++)
            {
                var start = points[pointIndex];
                var end = points.Count > 1 ? points[pointIndex + 1] : start;
                var candidate = NearestOnSegment(start, end, target);
                var distance = PlanarDistance(candidate, target);
                if (nearest == null || distance < nearest.Distance)
                {
                    nearest = new ProximityResult(
                        new MapPoint(candidate.X, candidate.Y, geometry.SpatialReference), distance, partIndex, pointIndex);
                }
            }

            partIndex++;
        }

        return nearest;
    }

    /// <summary>
    /// How far along the line, from 0 at its start to 1 at its end, the place nearest the point
    /// lies; NaN when that place is farther from the point than the tolerance.
    /// </summary>
    public static double FractionAlong(Polyline line, MapPoint point, double tolerance)
    {
        var nearest = NearestCoordinate(line, point);
        if (nearest == null || nearest.Distance > tolerance)
        {
            return double.NaN;
        }

        double total = 0;
        double along = 0;
        for (var partIndex = 0; partIndex < line.Parts.Count; partIndex++)
        {
            var points = line.Parts[partIndex].Points;
            for (var pointIndex = 0; pointIndex < points.Count - 1; pointIndex++)
            {
                var length = PlanarDistance(points[pointIndex], points[pointIndex + 1]);
                if (partIndex < nearest.PartIndex || (partIndex == nearest.PartIndex && pointIndex < nearest.PointIndex))
                {
                    along += length;
                }
                else if (partIndex == nearest.PartIndex && pointIndex == nearest.PointIndex)
                {
                    along += PlanarDistance(points[pointIndex], nearest.Coordinate);
                }

                total += length;
            }
        }

        return total > 0 ? along / total : 0;
    }

    /// <summary>
    /// Whether every vertex of the second shape lies within the first: inside or on the edge of a
    /// rectangle, or on a point or line.
    /// </summary>
    public static bool Contains(Geometry geometry1, Geometry? geometry2)
    {
        if (geometry2 is null || geometry1.IsEmpty || geometry2.IsEmpty)
        {
            return false;
        }

        var contained = geometry1.SpatialReference is null ? geometry2 : Project(geometry2, geometry1.SpatialReference);
        if (geometry1 is Envelope envelope)
        {
            return contained.Vertices.All(p =>
                p.X >= envelope.XMin && p.X <= envelope.XMax && p.Y >= envelope.YMin && p.Y <= envelope.YMax);
        }

        return contained.Vertices.All(p => NearestCoordinate(geometry1, p)!.Distance <= Tolerance);
    }

    private static MapPoint ProjectInto(MapPoint point, Geometry geometry) =>
        geometry.SpatialReference is null || point.SpatialReference is null
            ? point
            : (MapPoint)Project(point, geometry.SpatialReference);

    private static MapPoint NearestOnSegment(MapPoint start, MapPoint end, MapPoint point)
    {
        var dx = end.X - start.X;
        var dy = end.Y - start.Y;
        var lengthSquared = dx * dx + dy * dy;
        if (lengthSquared <= 0)
        {
            return start;
        }

        var t = Math.Clamp(((point.X - start.X) * dx + (point.Y - start.Y) * dy) / lengthSquared, 0, 1);
        return new MapPoint(start.X + t * dx, start.Y + t * dy);
    }

    private static double PlanarDistance(MapPoint a, MapPoint b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

    private static MapPoint ToWebMercator(MapPoint point) =>
        new(WebMercatorRadiusMeters * ToRadians(point.X),
            WebMercatorRadiusMeters * Math.Log(Math.Tan(Math.PI / 4 + ToRadians(point.Y) / 2)));

    private static MapPoint ToWgs84(MapPoint point) =>
        new(ToDegrees(point.X / WebMercatorRadiusMeters),
            ToDegrees(2 * Math.Atan(Math.Exp(point.Y / WebMercatorRadiusMeters)) - Math.PI / 2));

    private static double ToRadians(double degrees) => degrees * Math.PI / 180;

    private static double ToDegrees(double radians) => radians * 180 / Math.PI;
}
