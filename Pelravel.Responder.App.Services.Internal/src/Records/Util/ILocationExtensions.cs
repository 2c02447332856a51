/*
 * Converts a device location into the note location DTO. It copies capture time, altitude,
 * direction, accuracy, confidence, speed and coordinates field by field, and reduces the position
 * source to either Gps or Computed.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class ILocationExtensions
{
    public static NoteLocation ConvertLocationToDto(this ILocation location) => new()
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

    /// <summary>
    /// Only GPS fixes (a satellite fix, or one read from NMEA sentences) keep their own source.
    /// Unknown, status bar, geocoded, network, dummy, wave-out-device and the device's other
    /// positions all become Computed. A PositionSource value not listed throws, so
    /// new members need a case here.
    /// </summary>
    private static NoteLocationSource ConvertSource(PositionSource positionSource) =>
        positionSource switch
        {
            PositionSource.Gps => NoteLocationSource.Gps,
            PositionSource.Unknown => NoteLocationSource.Computed,
            PositionSource.FromStatusBar => NoteLocationSource.Computed,
            PositionSource.Geocoded => NoteLocationSource.Computed,
            PositionSource.Network => NoteLocationSource.Computed,
            PositionSource.Dummy => NoteLocationSource.Computed,
            PositionSource.WaveOutDevice => NoteLocationSource.Computed,
            PositionSource.Satellite or PositionSource.NmeaParser => NoteLocationSource.Gps,
            PositionSource.Captured or PositionSource.Cellular or PositionSource.WiFi or PositionSource.IpAddress
                or PositionSource.Default or PositionSource.Obfuscated => NoteLocationSource.Computed,
            _ => throw new ArgumentOutOfRangeException(nameof(positionSource), positionSource, null)
        };
}
