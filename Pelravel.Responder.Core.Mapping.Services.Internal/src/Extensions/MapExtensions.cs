/*
 * Converts SDK direction maneuvers into indexed route maneuvers and builds a simulated location
 * with fixed values from a coordinate.
 */
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;

public static class MapExtensions
{
    public static IReadOnlyList<IRouteManeuver> ToRouteManeuvers(this IReadOnlyList<DirectionManeuver> maneuvers)
    {
        List<IRouteManeuver> listOfRouteManeuvers = new List<IRouteManeuver>();
        for (var x = 0; x < maneuvers.Count; x++)
        {
            // Each maneuver gets its list index and the length of the maneuver before it, with 0
            // for the first.
            RouteManeuver routeManeuver =
                new(maneuvers[x], x, x > 0 ? maneuvers[x - 1].Length : 0);

            listOfRouteManeuvers.Add(routeManeuver);
        }

        return listOfRouteManeuvers;
    }

    public static ILocation ToSimulatedGeoLocation(this GeoCoordinate geoCoordinate, float bearing = 0.0f)
    {
        // Values are fixed apart from the coordinate and bearing, and the capture time is the
        // current local time, so each call yields a fresh timestamp.
        return new GeoLocation
        {
            CaptureTime = DateTimeOffset.Now,
            GeoCoordinate = geoCoordinate,
            Source = PositionSource.Internal,
            HorizontalAccuracy = 1,
            HorizontalConfidence = 100,
            Speed = 40,
            Direction = bearing,
            IsLastKnown = false
        };
    }
}
