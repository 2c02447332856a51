/*
 * Distance helpers for map points. They check geodesic distance in metres, test whether a location
 * falls inside a geometry's extent, and widen an envelope by moving its corners outward on the
 * ground.
 */
using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions
{
    public static class DistanceExtensions
    {
        public const int ApproachToleranceMeters = 500;

        /// <summary>
        /// Evaluates if two map points are in within EmbarkConfig's ApproachTolerance (500m)
        /// </summary>
        public static bool IsApproaching(this MapPoint point1, MapPoint point2)
        {
            return IsWithinDistance(point1, point2, ApproachToleranceMeters);
        }

        public static bool IsWithinDistance(this MapPoint point1, MapPoint point2, double distanceInMeters)
        {
            // A missing point counts as out of range rather than throwing.
            if (point1 == null || point2 == null)
            {
                return false;
            }
            var distance = CalculateDistanceGeodetic(point1, point2, LinearUnits.Meters);
            // The comparison is inclusive, so exactly 500 m still counts as approaching.
            return distance <= distanceInMeters;
        }

        public static bool IsLocationWithinBounds(this Geometry line, MapPoint location, double toleranceDistanceMeters = 0)
        {
            var boundaries = line.Extent;

            if (boundaries == null)
            {
                return false;
            }
            // A zero or negative tolerance leaves the extent unchanged.
            if (toleranceDistanceMeters > 0)
            {
                boundaries = boundaries.Expand(toleranceDistanceMeters);
            }

            return GeometryEngine.Contains(boundaries, location);
        }

        public static Envelope Expand(this Envelope boundary, double distanceMeters)
        {
            // Reads Y as latitude and X as longitude, so the coordinates are taken as degrees.
            GeoCoordinate bottomLeft = new GeoCoordinate(boundary.YMin, boundary.XMin);
            GeoCoordinate topRight = new GeoCoordinate(boundary.YMax, boundary.XMax);

            //Formula d = √(2 * x *x) rearranged <- 1² + 1² = d²
            double distance = Math.Sqrt(2 * distanceMeters * distanceMeters);
            // The bottom-left corner moves south-west (225°) and the top-right corner moves
            // north-east (45°). With distanceMeters of 100, each corner moves about 141.4 m,
            // widening each side by roughly 100 m.
            double bearingBottomLeft = 45 + 180; //225
            double bearingTopRight = 45;

            bottomLeft = bottomLeft.Move(distance, bearingBottomLeft);
            topRight = topRight.Move(distance, bearingTopRight);

            // Keeps the input's spatial reference.
            return new Envelope(bottomLeft.Longitude, bottomLeft.Latitude, topRight.Longitude, topRight.Latitude, boundary.SpatialReference);
        }

        private static double CalculateDistanceGeodetic(this MapPoint point1, MapPoint point2, LinearUnit linearUnit)
        {
            // Measures along a geodesic curve in the given linear unit; only the distance is used.
            return GeometryEngine.DistanceGeodetic(point1, point2, linearUnit, AngularUnits.Degrees, GeodeticCurveType.Geodesic).Distance;
        }
    }
}
