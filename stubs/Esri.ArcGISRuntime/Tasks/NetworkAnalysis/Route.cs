/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a solved route and
 * the result that holds the routes found.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

public class Route
{
    internal Route(IReadOnlyList<Stop> stops, Polyline routeGeometry, double totalLength,
        IReadOnlyList<DirectionManeuver> directionManeuvers)
    {
        Stops = stops;
        RouteGeometry = routeGeometry;
        TotalLength = totalLength;
        DirectionManeuvers = directionManeuvers;
    }

    public IReadOnlyList<Stop> Stops { get; }

    public Polyline RouteGeometry { get; }

    /// <summary>
    /// In metres.
    /// </summary>
    public double TotalLength { get; }

    public IReadOnlyList<DirectionManeuver> DirectionManeuvers { get; }
}

public class RouteResult
{
    internal RouteResult(IReadOnlyList<Route> routes)
    {
        Routes = routes;
    }

    public IReadOnlyList<Route> Routes { get; }
}
