/*
 * Where a position came from. The first seven members keep the values of the Windows geolocator's
 * own PositionSource, because the Windows source converts by casting the number. The others name
 * the sources that the program's converters, mapping and NMEA code read and write.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Location;

public enum PositionSource
{
    Cellular = 0,
    Satellite = 1,
    WiFi = 2,
    IpAddress = 3,
    Unknown = 4,
    Default = 5,
    Obfuscated = 6,
    Cached,
    NetworkProvider,
    NmeaParser,
    Ugc,
    Internal,
    Gps,
    FromStatusBar,
    Geocoded,
    Network,
    Dummy,
    WaveOutDevice,
    NONE,
    OPERATOR,
    GPS,
    RFID,
    GEOCODE,
    HOTSPOT,
    LINK,
    Captured,
    Manual,
    MapPin,
    Search,
    LocationSearch,
    Incident,
    IncidentEvent,
    Nav51,
    Tda527,
    Dslocation,
    Lommelan,
    Other
}
