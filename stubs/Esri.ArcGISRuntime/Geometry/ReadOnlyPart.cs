/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: one connected run of
 * vertices of a multipart shape.
 */
namespace Esri.ArcGISRuntime.Geometry;

public sealed class ReadOnlyPart
{
    internal ReadOnlyPart(IReadOnlyList<MapPoint> points)
    {
        Points = points;
    }

    public IReadOnlyList<MapPoint> Points { get; }

    public int PointCount => Points.Count;

    public MapPoint? StartPoint => Points.FirstOrDefault();

    public MapPoint? EndPoint => Points.LastOrDefault();
}
