/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a route solver over a
 * routing service address or an offline road network. No road network is read, so the stand-in
 * solves the direct route: straight legs from stop to stop in the given order, each leg one
 * maneuver (the first departs, the others continue) whose length is the distance over the Earth,
 * ending with a stop maneuver at the last stop. Fewer than two stops give no route.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

public class RouteTask
{
    private RouteTask()
    {
    }

    public static Task<RouteTask> CreateAsync(Uri serviceUri) => Task.FromResult(new RouteTask());

    public static Task<RouteTask> CreateAsync(TransportationNetworkDataset transportationNetworkDataset) =>
        Task.FromResult(new RouteTask());

    public Task<RouteParameters> CreateDefaultParametersAsync() => Task.FromResult(new RouteParameters());

    public Task<RouteResult> SolveRouteAsync(RouteParameters routeParameters)
    {
        var stops = routeParameters.Stops;
        if (stops.Count < 2)
        {
            return Task.FromResult(new RouteResult([]));
        }

        var spatialReference = stops[0].Geometry.SpatialReference;
        var points = stops.Select(x => x.Geometry).ToList();
        var maneuvers = new List<DirectionManeuver>();
        double totalLength = 0;
        for (var i = 0; i + 1 < points.Count; i++)
        {
            var legLength = GeometryEngine.DistanceGeodetic(points[i], points[i + 1], LinearUnits.Meters,
                AngularUnits.Degrees, GeodeticCurveType.Geodesic).Distance;
            maneuvers.Add(new DirectionManeuver(i == 0 ? DirectionManeuverType.Depart : DirectionManeuverType.Straight,
                i == 0 ? "Depart" : "Continue", legLength, new Polyline([points[i], points[i + 1]], spatialReference)));
            totalLength += legLength;
        }

        maneuvers.Add(new DirectionManeuver(DirectionManeuverType.Stop, "Arrive", 0, points[^1]));
        var route = new Route(stops, new Polyline(points, spatialReference), totalLength, maneuvers);
        return Task.FromResult(new RouteResult([route]));
    }
}
