/*
 * Converts Esri direction maneuvers into the app's route maneuvers, and builds a simulated
 * location with fixed values from a coordinate.
 */
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions
{
    public static class MapExtensions
    {
        public static IReadOnlyList<IRouteManeuver> ToRouteManeuvers(this IReadOnlyList<DirectionManeuver> maneuvers)
        {
            var routeManeuvers = new List<IRouteManeuver>();
            for (int i = 0; i < maneuvers.Count; i++)
            {
                var directionManeuver = maneuvers[i];
                // Each maneuver gets its index and the length of the maneuver before it, or 0 for
                // the first. For lengths 200, 350 and 80, the values passed are 0, 200 and 350.
                var routeManeuver = new RouteManeuver(directionManeuver, i, i > 0 ? maneuvers[i - 1].Length : 0);
                routeManeuvers.Add(routeManeuver);
            }

            return routeManeuvers;
        }

        public static ILocation ToSimulatedGeoLocation(this GeoCoordinate geoCoordinate, float bearing = 0f)
        {
            // Only position, direction and capture time vary. The other fields are fixed: accuracy
            // 1, confidence 100, speed 40, source Unknown and never last-known.
            return new GeoLocation
            {
                CaptureTime = DateTimeOffset.Now,
                GeoCoordinate = geoCoordinate,
                Source = PositionSource.Unknown,
                HorizontalAccuracy = 1,
                HorizontalConfidence = 100,
                Speed = 40,
                Direction = bearing,
                IsLastKnown = false,
            };
        }
    }
}
