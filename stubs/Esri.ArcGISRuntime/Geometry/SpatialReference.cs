/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a coordinate system
 * named by its well-known id. Two references with the same id are equal. 4326 (WGS 84) is
 * geographic, in degrees; every other id is taken as projected.
 */
namespace Esri.ArcGISRuntime.Geometry;

public sealed class SpatialReference : IEquatable<SpatialReference>
{
    public SpatialReference(int wkid)
    {
        Wkid = wkid;
    }

    public int Wkid { get; }

    public bool IsGeographic => Wkid == SpatialReferences.Wgs84.Wkid;

    public bool Equals(SpatialReference? other) => other is not null && other.Wkid == Wkid;

    public override bool Equals(object? obj) => Equals(obj as SpatialReference);

    public override int GetHashCode() => Wkid;
}
