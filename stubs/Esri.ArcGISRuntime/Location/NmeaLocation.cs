/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a position report
 * decoded from NMEA sentences.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Location;

public class NmeaLocation : Location
{
    public NmeaLocation(MapPoint? position, double horizontalAccuracy, double velocity, double course)
        : base(position, horizontalAccuracy, velocity, course, false)
    {
    }
}
