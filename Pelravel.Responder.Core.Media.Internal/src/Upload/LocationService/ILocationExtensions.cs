/*
 * Maps device location records to the upload API's FileLocationDto, one entry per location, so
 * capture positions can travel with the evidence file.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Media.Internal.Upload.LocationService
{
    public static class ILocationExtensions
    {
        public static List<FileLocationDto> ConvertToLocationDtoList(this IEnumerable<ILocation> locations)
        {
            // A null input gives null rather than an empty list, so callers see no location data
            // at all.
            if (locations == null)
            {
                return null;
            }

            return locations.Select(l => l.ConvertLocationToDto()).ToList();
        }

        public static FileLocationDto ConvertLocationToDto(this ILocation location)
        { 
            // Altitude, direction and accuracy are cast to nullable doubles; latitude and
            // longitude come from the geo coordinate.
            return new FileLocationDto
            {
                Altitude = location.Altitude,
                Direction = location.Direction,
                HorizontalAccuracy = location.HorizontalAccuracy,
                Latitude = location.GeoCoordinate.Latitude,
                Longitude = location.GeoCoordinate.Longitude,
                Source = ConvertSource(location.Source),
                CaptureTime = location.CaptureTime,
            };
        }
        
        /// <summary>
        /// Device-captured positions, including every kind the Windows and NMEA location sources
        /// report, map to Device; every hand-entered or looked-up kind maps to Manual, and any
        /// other source gives null.
        /// </summary>
        private static FileLocationDtoSource? ConvertSource(PositionSource positionSource)
        {
            switch (positionSource)
            {
                case PositionSource.Captured:
                case PositionSource.Cellular:
                case PositionSource.Satellite:
                case PositionSource.WiFi:
                case PositionSource.IpAddress:
                case PositionSource.Unknown:
                case PositionSource.Default:
                case PositionSource.Obfuscated:
                case PositionSource.NmeaParser:
                    return FileLocationDtoSource.Device;
                case PositionSource.Manual:
                case PositionSource.MapPin:
                case PositionSource.Search:
                case PositionSource.LocationSearch:
                case PositionSource.Incident:
                case PositionSource.IncidentEvent:
                    return FileLocationDtoSource.Manual;
                default:
                    return null;
            }
        }
    }
}
