/*
 * Converts a location reading into the streaming Location2 DTO. Most fields are copied as they
 * are, latitude and longitude come from the geo-coordinate, and the position source is reduced to
 * three DTO sources.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.LocationServices.Internal.Extensions
{
    public static class ILocationExtensions
    {
        public static Location2 ConvertToStreamingDto(this ILocation location)
        {
            return new Location2
            {
                Altitude = location.Altitude,
                CaptureTime = location.CaptureTime,
                Direction = location.Direction,
                HorizontalAccuracy = location.HorizontalAccuracy,
                HorizontalConfidence = location.HorizontalConfidence,
                Latitude = location.GeoCoordinate.Latitude,
                Longitude = location.GeoCoordinate.Longitude,
                Source = ConvertToDto(location.Source),
                Speed = location.Speed,
            };
        }

        /// <summary>
        /// Satellite, WiFi, NMEA and Unknown become Gps, and cellular, IP and network provider
        /// become Network. Any other value throws ArgumentOutOfRangeException, so a new
        /// PositionSource member must be mapped here.
        /// </summary>
        private static Location2Source ConvertToDto(PositionSource positionSource) =>
            positionSource switch
            {
                PositionSource.Cached => Location2Source.Cache,
                PositionSource.Satellite or PositionSource.Unknown or PositionSource.WiFi or PositionSource.NmeaParser => Location2Source.Gps,
                PositionSource.Cellular or PositionSource.IpAddress or PositionSource.NetworkProvider => Location2Source.Network,
                _ => throw new ArgumentOutOfRangeException(nameof(positionSource), positionSource, null)
            };
    }
}
