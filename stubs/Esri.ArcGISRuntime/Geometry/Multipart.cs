/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a shape made of parts,
 * each a list of vertices. Points handed in without a coordinate system take the shape's.
 */
namespace Esri.ArcGISRuntime.Geometry;

public abstract class Multipart : Geometry
{
    protected Multipart(IEnumerable<IEnumerable<MapPoint>> parts, SpatialReference? spatialReference)
        : base(spatialReference ?? parts.SelectMany(x => x).FirstOrDefault()?.SpatialReference)
    {
        Parts = parts
            .Select(part => new ReadOnlyPart(
                part.Select(p => p.SpatialReference is null && SpatialReference is not null
                    ? new MapPoint(p.X, p.Y, p.Z, SpatialReference)
                    : p).ToList()))
            .Where(part => part.PointCount > 0)
            .ToList();
    }

    public IReadOnlyList<ReadOnlyPart> Parts { get; }

    public override bool IsEmpty => Parts.Count == 0;

    public override Envelope Extent => ExtentOf(Vertices, SpatialReference);

    internal override IEnumerable<MapPoint> Vertices => Parts.SelectMany(x => x.Points);
}
