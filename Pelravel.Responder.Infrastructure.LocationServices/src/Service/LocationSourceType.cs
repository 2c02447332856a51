/*
 * The location sources the location service can switch between; None means no source is in use.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public enum LocationSourceType
{
    None,
    /// <summary>
    /// The operating system's location services.
    /// </summary>
    Os,
    /// <summary>
    /// NMEA 0183 over UDP, decoded by the Iot.Device parser.
    /// </summary>
    IotNmea,
    /// <summary>
    /// NMEA 0183 over UDP, decoded by the ArcGIS Runtime data source.
    /// </summary>
    ArcGisNmea,
    /// <summary>
    /// A position set by hand through the demo tools.
    /// </summary>
    SimulatedDemo
}
