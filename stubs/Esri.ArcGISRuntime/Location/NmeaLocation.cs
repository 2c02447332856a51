/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a position report
 * decoded from NMEA sentences.
 */
namespace Esri.ArcGISRuntime.Location;

public class NmeaLocation : Location
{
}
