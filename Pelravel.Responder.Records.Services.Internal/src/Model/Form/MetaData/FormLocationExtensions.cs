/*
 * Maps a location-services ILocation onto the records gateway CreatedLocation, copying the
 * position fields and reducing the position source to the gateway's source enum.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

/// <summary>
///     Helper extensions to convert LocationServices.Location to Records.CreatedLocation
/// </summary>
public static class FormLocationExtensions
{
    /// <summary>
    /// Latitude and longitude come from the nested GeoCoordinate, and the other fields are copied
    /// directly, with Source converted by ToCreatedLocationSource.
    /// </summary>
    public static CreatedLocation ToCreationLocation(this ILocation locationValue)
    {
        return new CreatedLocation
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
    /// Manual stays Manual, and each automatic source, GPS through Lookup, becomes Device. An
    /// unlisted source throws, so despite the nullable return type this never returns null.
    /// </summary>
    private static CreatedLocationSource? ToCreatedLocationSource(this PositionSource source)
    {
        return source switch
        {
            PositionSource.Manual => CreatedLocationSource.Manual,
            PositionSource.GPS => CreatedLocationSource.Device,
            PositionSource.WiFi => CreatedLocationSource.Device,
            PositionSource.Cell => CreatedLocationSource.Device,
            PositionSource.IP => CreatedLocationSource.Device,
            PositionSource.GISLookup => CreatedLocationSource.Device,
            PositionSource.Lookup => CreatedLocationSource.Device,
            _ => throw new ArgumentOutOfRangeException(nameof(source), source, null)
        };
    }
}
