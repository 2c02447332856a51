/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the nearest place on a
 * shape to a point. PartIndex names the part and PointIndex the vertex that starts the segment the
 * nearest place lies on; Distance is in the shape's coordinate units.
 */
namespace Esri.ArcGISRuntime.Geometry;

public sealed class ProximityResult
{
    internal ProximityResult(MapPoint coordinate, double distance, int partIndex, int pointIndex)
    {
        Coordinate = coordinate;
        Distance = distance;
        PartIndex = partIndex;
        PointIndex = pointIndex;
    }

    public MapPoint Coordinate { get; }

    public double Distance { get; }

    public int PartIndex { get; }

    public int PointIndex { get; }
}
