/*
 * Converts a captured device location into the records server's CreatedLocation. Coordinates,
 * capture time, altitude, direction, accuracy, confidence and speed are copied field for field,
 * and the position source is reduced to whether an operator or the system supplied it.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;

public static class FormLocationExtensions
{
    public static CreatedLocation ToCreationLocation(this ILocation locationValue)
    {
        return new CreatedLocation()
        {
            Latitude = locationValue.GeoCoordinate.Latitude,
            Longitude = locationValue.GeoCoordinate.Longitude,
            CaptureTime = locationValue.CaptureTime,
            Altitude = locationValue.Altitude,
            Direction = locationValue.Direction,
            HorizontalAccuracy = locationValue.HorizontalAccuracy,
            HorizontalConfidence = locationValue.HorizontalConfidence,
            Source = locationValue.Source.ToCreatedLocationSource(),
            Speed = locationValue.Speed
        };
    }
    
    /// <summary>
    /// Maps every automatic source, including NONE and the kinds the device's location sources
    /// report, to System, and OPERATOR and the hand-entered or looked-up kinds to Operator, so
    /// hand-entered positions stay distinguishable. For example, GPS and GEOCODE both become
    /// System. A PositionSource value not listed throws ArgumentOutOfRangeException, which aborts
    /// the whole ToCreationLocation call.
    /// </summary>
    private static CreatedLocationSource? ToCreatedLocationSource(this PositionSource source)
    {
        return source switch
        {
            PositionSource.NONE => CreatedLocationSource.System,
            PositionSource.OPERATOR => CreatedLocationSource.Operator,
            PositionSource.GPS => CreatedLocationSource.System,
            PositionSource.RFID => CreatedLocationSource.System,
            PositionSource.GEOCODE => CreatedLocationSource.System,
            PositionSource.HOTSPOT => CreatedLocationSource.System,
            PositionSource.LINK => CreatedLocationSource.System,
            PositionSource.Captured or PositionSource.Cellular or PositionSource.Satellite or PositionSource.WiFi or PositionSource.IpAddress
                or PositionSource.Unknown or PositionSource.Default or PositionSource.Obfuscated or PositionSource.NmeaParser => CreatedLocationSource.System,
            PositionSource.Manual or PositionSource.MapPin or PositionSource.Search or PositionSource.LocationSearch
                or PositionSource.Incident or PositionSource.IncidentEvent => CreatedLocationSource.Operator,
            _ => throw new ArgumentOutOfRangeException(nameof(source), source, null)
        };
    }
}
