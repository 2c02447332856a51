/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the two coordinate
 * systems the program uses, WGS 84 longitude and latitude (4326) and Web Mercator (3857).
 */
namespace Esri.ArcGISRuntime.Geometry;

public static class SpatialReferences
{
    public static SpatialReference Wgs84 { get; } = new(4326);

    public static SpatialReference WebMercator { get; } = new(3857);
}
