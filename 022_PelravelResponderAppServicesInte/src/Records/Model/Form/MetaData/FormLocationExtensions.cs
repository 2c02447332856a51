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
    /// Maps every automatic source, including NONE, to System, and only OPERATOR becomes Operator,
    /// so hand-entered positions stay distinguishable. For example, GPS and GEOCODE both become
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
            _ => throw new ArgumentOutOfRangeException(nameof(source), source, null)
        };
    }
}
