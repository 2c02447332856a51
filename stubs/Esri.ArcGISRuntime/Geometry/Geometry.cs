/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the base of every
 * shape, with its coordinate system and its bounding box.
 */
namespace Esri.ArcGISRuntime.Geometry;

public abstract class Geometry
{
    protected Geometry(SpatialReference? spatialReference)
    {
        SpatialReference = spatialReference;
    }

    public SpatialReference? SpatialReference { get; }

    public abstract bool IsEmpty { get; }

    public abstract Envelope Extent { get; }

    internal abstract IEnumerable<MapPoint> Vertices { get; }

    /// <summary>
    /// The same shape with each vertex moved by the transform, in the given coordinate system.
    /// </summary>
    internal abstract Geometry Transform(Func<MapPoint, MapPoint> transform, SpatialReference spatialReference);

    /// <summary>
    /// The bounding box of the given points, or an empty box (NaN corners) when there are none.
    /// </summary>
    internal static Envelope ExtentOf(IEnumerable<MapPoint> points, SpatialReference? spatialReference)
    {
        var list = points.Where(x => !x.IsEmpty).ToList();
        return list.Count == 0
            ? new Envelope(double.NaN, double.NaN, double.NaN, double.NaN, spatialReference)
            : new Envelope(list.Min(x => x.X), list.Min(x => x.Y), list.Max(x => x.X), list.Max(x => x.Y), spatialReference);
    }
}
