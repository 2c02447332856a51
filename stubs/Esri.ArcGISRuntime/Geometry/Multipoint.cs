/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: an unconnected set of
 * points, taking the coordinate system of the first point.
 */
namespace Esri.ArcGISRuntime.Geometry;

public class Multipoint : Geometry
{
    public Multipoint(IEnumerable<MapPoint> points, SpatialReference? spatialReference = null)
        : this(points.ToList(), spatialReference)
    {
    }

    private Multipoint(IReadOnlyList<MapPoint> points, SpatialReference? spatialReference)
        : base(spatialReference ?? points.FirstOrDefault()?.SpatialReference)
    {
        Points = points;
    }

    public IReadOnlyList<MapPoint> Points { get; }

    public override bool IsEmpty => Points.Count == 0;

    public override Envelope Extent => ExtentOf(Points, SpatialReference);

    internal override IEnumerable<MapPoint> Vertices => Points;

    internal override Geometry Transform(Func<MapPoint, MapPoint> transform, SpatialReference spatialReference) =>
        new Multipoint(Points.Select(transform).ToList(), spatialReference);
}
