/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a line through a list
 * of vertices.
 */
namespace Esri.ArcGISRuntime.Geometry;

public class Polyline : Multipart
{
    public Polyline(IEnumerable<MapPoint> points, SpatialReference? spatialReference = null)
        : base([points.ToList()], spatialReference)
    {
    }

    internal override Geometry Transform(Func<MapPoint, MapPoint> transform, SpatialReference spatialReference) =>
        new Polyline(Parts.Select(part => part.Points.Select(transform).ToList()).ToList(), spatialReference);

    private Polyline(IEnumerable<IEnumerable<MapPoint>> parts, SpatialReference spatialReference)
        : base(parts, spatialReference)
    {
    }
}
