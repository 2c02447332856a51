/*
 * Matches a device location to route maneuvers. FindManeuverProximity keeps the maneuvers whose
 * tolerance box holds the location and finds the nearest point on each. It then drops any that are
 * too far for the device's accuracy or off its heading, and returns the closest that remains. The
 * bearing helpers put every course on a 0 to 360 scale before comparing. GetCurrentAndNextManeuver
 * picks the maneuvers to test, and DetermineStatus labels progress towards the destination.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Location = Esri.ArcGISRuntime.Location.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions
{
    public static class RouteExtensions
    {
        /// <summary>
        /// Maximum difference in degrees between the device's course and the maneuver's bearing
        /// </summary>
        public const double BearingToleranceDegrees = 150;
        /// <summary>
        /// Lowered the original 100m based on original OrsoSpark code
        /// </summary>
        public const double MinHorizontalToleranceMeters = 30;
        /// <summary>
        /// Increased from 30m to 100m based on real world observations that lower tolerance would fail based on where the police report is in relation to
        /// the actual location - sometimes the GPS is hundreds of meters away or more.
        /// </summary>
        public const double MaxHorizontalToleranceMeters = 100; // 100 meters == ~328 feet


        /// <summary>
        /// Created on first read and then shared by all callers.
        /// </summary>
        public static Polyline EmptyLine => s_emptyLine ??= new Polyline(new List<MapPoint>());
        private static Polyline? s_emptyLine;

        /// <summary>
        /// Finds the ManeuverProximity which signifies whether the supplied location is likely a match to a point along one of the supplied maneuvers
        /// </summary>
        /// <param name="maneuvers">The collection of maneuvers to match against</param>
        /// <param name="location">The last known location of the tracking device</param>
        /// <returns>A ManeuverProximity object which can be inspected to discover distance and type of match to the specified location</returns>
        public static RouteManeuverProximity? FindManeuverProximity(this IEnumerable<IRouteManeuver> maneuvers, Location location)
        {
            // Only RouteManeuver instances with polyline geometry are considered, and the box test
            // is a quick filter before the nearest-coordinate search. Returns null when no
            // maneuver survives; on a tie, MinBy keeps the first.
            return maneuvers
                .OfType<RouteManeuver>()
                .Where(x => x.DirectionManeuver.Geometry is Polyline)
                .Where(x => GeometryEngine.Contains(x.BoundingBoxWithTolerance, location.Position))
                .Select(x => CreateManeuverProximity(x, location))
                .Where(x => x.IsManeuverOnRoute(location))
                .MinBy(x => x.Proximity!.Distance);
        }

        /// <summary>
        /// Sequence of 2 route maneuvers. The current one along with the upcoming one based on the given current index.
        /// </summary>
        public static IEnumerable<IRouteManeuver> GetCurrentAndNextManeuver(this IRoute route, int currentIndex)
        {
            // Yields nothing for a negative or out-of-range index, one maneuver at the last index
            // and two otherwise. With 3 maneuvers, index 2 yields only the third.
            if (currentIndex >= 0 && currentIndex < route.Maneuvers.Count)
            {
                yield return route.Maneuvers[currentIndex];
            }

            if (currentIndex >= 0 && currentIndex + 1 < route.Maneuvers.Count)
            {
                yield return route.Maneuvers[currentIndex + 1];
            }
        }

        public static RouteDirectionStatus DetermineStatus(this RouteManeuver maneuver, MapPoint snappedLocation, MapPoint destination)
        {
            // Completed needs both a destination maneuver and a snapped point equal to the
            // destination. Otherwise, a point within 500 m of the destination reads as
            // Approaching.
            if (maneuver.IsDestination && Equals(snappedLocation, destination))
            {
                return RouteDirectionStatus.Completed;
            }
            if (snappedLocation.IsApproaching(destination))
            {
                return RouteDirectionStatus.Approaching;
            }
            return RouteDirectionStatus.InProgress;
        }
       
        /// <summary>
        /// Checks that the supplied Maneuver's Proximity has enough information to get the point in question, then checks if the point is close enough
        /// and on a matching bearing
        /// </summary>
        /// <param name="routeManeuverProximity">The Maneuver under consideration</param>
        /// <param name="location">The last known location of the tracking device</param>
        /// <returns>true if the location is close enough and the right bearing</returns>
        public static bool IsManeuverOnRoute(this RouteManeuverProximity routeManeuverProximity, Location location)
        {
            // The order matters: the later checks use Proximity with the null-forgiving operator,
            // so they must run only after the null test passes.
            return routeManeuverProximity.Proximity != null &&
                   IsManeuverWithinDistance(routeManeuverProximity, location) &&
                   ManeuverMatchesBearing(routeManeuverProximity, location);
        }

        /// <summary>
        /// Checks if the supplied location is close enough to the Maneuver in question
        /// </summary>
        /// <param name="routeManeuverProximity">The Maneuver under consideration</param>
        /// <param name="location">The last known location of the tracking device</param>
        /// <returns>true if the location is close enough to the maneuver</returns>
        public static bool IsManeuverWithinDistance(this RouteManeuverProximity routeManeuverProximity, Location location)
        {
            // The distance is measured from the nearest coordinate on the maneuver, not from its
            // start.
            var toleranceMeters = CalculateManeuverToleranceMeters(location);

            return routeManeuverProximity.Proximity!.Coordinate.IsWithinDistance(location.Position, toleranceMeters);
        }

        private static double CalculateManeuverToleranceMeters(Location location)
        {
            // Clamps the reported accuracy to the range 30 to 100 m: 10 gives 30, 50 gives 50 and
            // 250 gives 100.
            return Math.Min(Math.Max(location.HorizontalAccuracy, MinHorizontalToleranceMeters), MaxHorizontalToleranceMeters);
        }

        /// <summary>
        /// Checks if the supplied location is on a matching bearing (within BearingToleranceDegrees) with the Maneuver in question
        /// </summary>
        /// <param name="routeManeuverProximity">The Maneuver under consideration</param>
        /// <param name="location">The last known location of the tracking device</param>
        /// <returns>true if the location is on a matching bearing to the maneuver</returns>
        public static bool ManeuverMatchesBearing(this RouteManeuverProximity routeManeuverProximity, Location location)
        {
            // A location with no course (NaN) never fails the bearing test.
            if (double.IsNaN(location.Course))
            {
                return true;
            }
            var maneuverBearing = routeManeuverProximity.GetCourse();
            return AreBearingsWithinThreshold(location.GetCourse(), maneuverBearing, BearingToleranceDegrees);
        }

        public static bool AreBearingsWithinThreshold(double bearing1, double bearing2, double threshold)
        {
            var diff = Math.Abs(bearing1 - bearing2);
            // Takes the shorter way round the circle: 350 and 10 differ by 340, which counts as
            // 20. With the 150° tolerance, only headings more than 150° apart fail.
            var minDiff = diff > 180 ? 360 - diff : diff;
            return minDiff <= threshold;
        }

        /// <summary>
        /// Returns the bearing from the maneuver’s point to its next point (or from its previous point if last)
        /// </summary>
        /// <param name="routeManeuverProximity">The maneuver under consideration</param>
        /// <returns>The bearing</returns>
        public static double GetCourse(this RouteManeuverProximity routeManeuverProximity)
        {
            var partIndex = routeManeuverProximity.Proximity!.PartIndex;
            var part = routeManeuverProximity.Maneuver.Geometry.Parts.ElementAt(partIndex);
            var pointIndex = routeManeuverProximity.Proximity.PointIndex;
            // Normally pairs the point with the one after it; at the last point of a part it uses
            // the one before instead. For a 5-point part and point index 4, the segment runs from
            // point 3 to point 4.
            var nextPointIndex = pointIndex + 1 < part.PointCount ? pointIndex + 1 : pointIndex - 1;
            var beginPoint = part.Points[pointIndex];
            var endPoint = part.Points[nextPointIndex];

            // Swapping the arguments when stepping back keeps the bearing in the line's direction
            // of travel.
            return nextPointIndex > pointIndex ? GetCourse(beginPoint, endPoint) : GetCourse(endPoint, beginPoint);
        }

        public static double GetCourse(this MapPoint beginPoint, MapPoint endPoint)
        {
            if (beginPoint == null || endPoint == null)
            {
                // A missing point gives a bearing of 0.
                return 0;
            }

            // Azimuth1 is the forward azimuth at the start point, in degrees.
            var bearing = GeometryEngine.DistanceGeodetic(beginPoint, endPoint, LinearUnits.Meters, AngularUnits.Degrees, GeodeticCurveType.Geodesic).Azimuth1;

            // Moves negative azimuths onto 0 to 360, so −90 becomes 270.
            if (bearing < 0)
            {
                bearing += 360;
            }

            return bearing;
        }

        public static double GetCourse(this Location location)
        {
            var bearing = location.Course;

            // Uses the same normalisation as for map points, so both bearings compare on one
            // scale.
            if (bearing < 0)
            {
                bearing += 360;
            }

            return bearing;
        }

        private static RouteManeuverProximity CreateManeuverProximity(RouteManeuver maneuver, Location location)
        {
            ProximityResult? proximity = null;

            if (maneuver.Geometry != null && location?.Position.SpatialReference != null)
            {
                // Projects the maneuver into the location's spatial reference so the
                // nearest-coordinate search compares like units.
                var pointInSameSpatialRef = GeometryEngine.Project(maneuver.Geometry, location.Position.SpatialReference);
                proximity = GeometryEngine.NearestCoordinate(pointInSameSpatialRef, location.Position);
            }
            // Proximity stays null when the geometry or spatial reference is missing, and
            // IsManeuverOnRoute then drops this maneuver.
            return new RouteManeuverProximity
            {
                Maneuver = maneuver,
                Proximity = proximity
            };
        }
    }
}
