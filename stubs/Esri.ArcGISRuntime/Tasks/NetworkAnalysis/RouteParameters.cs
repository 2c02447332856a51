/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: what a route solve is
 * asked for: the stops, what to return and how directions are written.
 */
namespace Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

public class RouteParameters
{
    internal RouteParameters()
    {
    }

    internal IReadOnlyList<Stop> Stops { get; private set; } = [];

    public bool ReturnStops { get; set; }

    public bool ReturnDirections { get; set; }

    public bool ReturnRoutes { get; set; }

    public bool PreserveFirstStop { get; set; }

    public bool PreserveLastStop { get; set; }

    public DirectionsStyle DirectionsStyle { get; set; }

    public void SetStops(IEnumerable<Stop> stops)
    {
        Stops = stops.ToList();
    }
}

public enum DirectionsStyle
{
    Navigation
}
