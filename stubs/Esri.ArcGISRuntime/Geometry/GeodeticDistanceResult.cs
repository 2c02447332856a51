/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the distance between
 * two points over the Earth and the direction from the first to the second.
 */
namespace Esri.ArcGISRuntime.Geometry;

public sealed class GeodeticDistanceResult
{
    internal GeodeticDistanceResult(double distance, double azimuth1)
    {
        Distance = distance;
        Azimuth1 = azimuth1;
    }

    /// <summary>
    /// In the linear unit asked for.
    /// </summary>
    public double Distance { get; }

    /// <summary>
    /// Direction at the first point towards the second, clockwise from north, from -180 to 180, in
    /// the angular unit asked for.
    /// </summary>
    public double Azimuth1 { get; }
}
