/*
 * Converts a device location into the notes gateway's NoteLocation DTO. It copies the capture
 * time, altitude, direction, horizontal accuracy and confidence, latitude, longitude and speed,
 * and reduces the position source to Device or Network.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class ILocationExtensions
{
    public static NoteLocation ConvertLocationToDto(this ILocation location)
    {
        return new NoteLocation
        {
            CaptureTime = location.CaptureTime,
            Altitude = location.Altitude,
            Direction = location.Direction,
            HorizontalAccuracy = location.HorizontalAccuracy,
            HorizontalConfidence = location.HorizontalConfidence,
            Latitude = location.GeoCoordinate.Latitude,
            Longitude = location.GeoCoordinate.Longitude,
            Speed = location.Speed,
            Source = ConvertSource(location.Source)
        };
    }

    /// <summary>
    /// Only Gps maps to Device. Best, Cell, FineLocation, CoarseLocation, Network and Wifi all map
    /// to Network. Any other value throws, and the exception propagates out of ConvertLocationToDto
    /// and then out of NoteFactory.GetLastKnownLocation.
    /// </summary>
    private static NoteLocationSource ConvertSource(PositionSource positionSource)
    {
        switch (positionSource)
        {
            case PositionSource.Gps:
                return NoteLocationSource.Device;

            case PositionSource.Best:
            case PositionSource.Cell:
            case PositionSource.FineLocation:
            case PositionSource.CoarseLocation:
            case PositionSource.Network:
            case PositionSource.Wifi:
                return NoteLocationSource.Network;

            default:
                throw new ArgumentOutOfRangeException(nameof(positionSource), positionSource, null);
        }
    }
}
