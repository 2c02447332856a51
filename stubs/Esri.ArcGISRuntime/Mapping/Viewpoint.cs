/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: what a map view
 * shows: a target geometry (a centre point or an area), a scale denominator and a rotation in
 * degrees.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Mapping;

public class Viewpoint
{
    public Viewpoint(Geometry.Geometry targetExtent) : this(targetExtent, double.NaN, 0)
    {
    }

    public Viewpoint(Geometry.Geometry targetExtent, double rotation) : this(targetExtent, double.NaN, rotation)
    {
    }

    public Viewpoint(MapPoint center, double scale) : this(center, scale, 0)
    {
    }

    public Viewpoint(MapPoint center, double scale, double rotation) : this((Geometry.Geometry)center, scale, rotation)
    {
    }

    private Viewpoint(Geometry.Geometry targetGeometry, double scale, double rotation)
    {
        TargetGeometry = targetGeometry;
        TargetScale = scale;
        Rotation = rotation;
    }

    public Geometry.Geometry TargetGeometry { get; }

    public double TargetScale { get; }

    public double Rotation { get; }
}

public enum ViewpointType
{
    CenterAndScale,
    BoundingGeometry
}
