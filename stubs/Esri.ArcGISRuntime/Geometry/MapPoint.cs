/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a point with x, y and
 * z coordinates.
 */
namespace Esri.ArcGISRuntime.Geometry;

public class MapPoint
{
    public double X { get; init; }

    public double Y { get; init; }

    public double Z { get; init; } = double.NaN;
}
