/*
 * A location source that listens for NMEA 0183 sentences on a UDP port.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public interface INmeaLocationSource : ILocationSource
{
    int ListenPort { get; set; }

    bool HasReceivedData { get; }
}
