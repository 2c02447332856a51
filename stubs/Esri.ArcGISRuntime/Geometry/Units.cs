/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the units that
 * geodetic results are given in (metres, degrees) and the kind of line they are measured along.
 */
namespace Esri.ArcGISRuntime.Geometry;

public sealed class LinearUnit
{
    internal LinearUnit(double metersPerUnit)
    {
        MetersPerUnit = metersPerUnit;
    }

    internal double MetersPerUnit { get; }
}

public static class LinearUnits
{
    public static LinearUnit Meters { get; } = new(1);
}

public sealed class AngularUnit
{
    internal AngularUnit(double degreesPerUnit)
    {
        DegreesPerUnit = degreesPerUnit;
    }

    internal double DegreesPerUnit { get; }
}

public static class AngularUnits
{
    public static AngularUnit Degrees { get; } = new(1);
}

public enum GeodeticCurveType
{
    Geodesic
}
