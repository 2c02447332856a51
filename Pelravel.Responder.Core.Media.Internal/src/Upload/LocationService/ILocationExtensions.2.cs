/*
 * Maps location-service locations into gateway FileLocationDto objects, one at a time or as a
 * list. The nested coordinate is flattened, and the position source is reduced to a nullable DTO
 * source category.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Internal.Upload.Storage;
using Pelravel.Responder.Infrastructure.LocationServices.Location;



namespace Pelravel.Responder.Core.Media.Internal.Upload.LocationService;

public static class ILocationExtensions
{
    public static List<FileLocationDto>? ConvertToLocationDtoList(this IEnumerable<ILocation>? locations)
    {
        // A null input yields null rather than an empty list, so callers can tell them apart.
        if (locations == null)
            return null;

        return locations.Select(l => ConvertLocationToDto(l)).ToList();
    }

    public static FileLocationDto ConvertLocationToDto(this ILocation location)
    {
        return new FileLocationDto
        {
            Altitude = location.Altitude,
            CaptureTime = location.CaptureTime,
            Direction = location.Direction,
            HorizontalAccuracy = location.HorizontalAccuracy,
            Latitude = location.GeoCoordinate.Latitude,
            Longitude = location.GeoCoordinate.Longitude,
            Source = ConvertSource(location.Source)
        };
    }

    private static FileLocationDtoSource? ConvertSource(PositionSource positionSource)
    {
        // Unknown maps to Embedded, and the six named device or service sources map to Sourced.
        // Manual and any unlisted value map to null.
        switch (positionSource)
        {
            case PositionSource.Unknown:
                return FileLocationDtoSource.Embedded;
            case PositionSource.Internal:
            case PositionSource.Nav51:
            case PositionSource.Tda527:
            case PositionSource.Dslocation:
            case PositionSource.Lommelan:
            case PositionSource.Other:
                return FileLocationDtoSource.Sourced;
            case PositionSource.Manual:
            default:
                return null;
        }
    }
}
