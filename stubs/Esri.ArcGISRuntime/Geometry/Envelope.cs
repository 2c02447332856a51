/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: an axis-aligned
 * rectangle given by its minimum and maximum corners, or by two opposite corner points.
 */
namespace Esri.ArcGISRuntime.Geometry;

public class Envelope : Geometry
{
    public Envelope(double xMin, double yMin, double xMax, double yMax, SpatialReference? spatialReference = null)
        : base(spatialReference)
    {
        XMin = Math.Min(xMin, xMax);
        YMin = Math.Min(yMin, yMax);
        XMax = Math.Max(xMin, xMax);
        YMax = Math.Max(yMin, yMax);
    }

    public Envelope(MapPoint corner1, MapPoint corner2)
        : this(corner1.X, corner1.Y, corner2.X, corner2.Y, corner1.SpatialReference)
    {
    }

    public double XMin { get; }

    public double YMin { get; }

    public double XMax { get; }

    public double YMax { get; }

    public override bool IsEmpty => double.IsNaN(XMin) || double.IsNaN(YMin);

    public override Envelope Extent => this;

    internal override IEnumerable<MapPoint> Vertices =>
    [
        new(XMin, YMin, SpatialReference), new(XMin, YMax, SpatialReference),
        new(XMax, YMax, SpatialReference), new(XMax, YMin, SpatialReference)
    ];

    internal override Geometry Transform(Func<MapPoint, MapPoint> transform, SpatialReference spatialReference)
    {
        var min = transform(new MapPoint(XMin, YMin));
        var max = transform(new MapPoint(XMax, YMax));
        return new Envelope(min.X, min.Y, max.X, max.Y, spatialReference);
    }

    public MapPoint GetCenter() => new((XMin + XMax) / 2, (YMin + YMax) / 2, SpatialReference);

    /// <summary>
    /// Whether the point lies inside or on the edge of the rectangle, after projecting it into the
    /// rectangle's coordinate system.
    /// </summary>
    public bool Contains(MapPoint? point) => GeometryEngine.Contains(this, point);
}
