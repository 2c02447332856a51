/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a point with x, y and
 * z coordinates in a coordinate system. Points with equal coordinates and system are equal.
 */
namespace Esri.ArcGISRuntime.Geometry;

public class MapPoint : Geometry, IEquatable<MapPoint>
{
    public MapPoint(double x, double y, SpatialReference? spatialReference = null)
        : this(x, y, double.NaN, spatialReference)
    {
    }

    public MapPoint(double x, double y, double z, SpatialReference? spatialReference = null) : base(spatialReference)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public double X { get; }

    public double Y { get; }

    public double Z { get; }

    public override bool IsEmpty => double.IsNaN(X) || double.IsNaN(Y);

    public override Envelope Extent => new(X, Y, X, Y, SpatialReference);

    internal override IEnumerable<MapPoint> Vertices => [this];

    internal override Geometry Transform(Func<MapPoint, MapPoint> transform, SpatialReference spatialReference)
    {
        var point = transform(this);
        return new MapPoint(point.X, point.Y, Z, spatialReference);
    }

    public bool Equals(MapPoint? other) =>
        other is not null && X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z)
        && Equals(SpatialReference, other.SpatialReference);

    public override bool Equals(object? obj) => Equals(obj as MapPoint);

    public override int GetHashCode() => HashCode.Combine(X, Y, Z, SpatialReference);
}
