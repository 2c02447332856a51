/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: one position report
 * of a location data source.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Location;

public class Location
{
    public MapPoint? Position { get; init; }

    public double HorizontalAccuracy { get; init; } = double.NaN;

    public double Velocity { get; init; } = double.NaN;

    public double Course { get; init; } = double.NaN;
}
