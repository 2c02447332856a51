/*
 * Converts agency spec bounding boxes and points into location-service coordinates, returning null
 * when any input part is missing.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;

public static class SpecExtensions
{
    public static GeoBounds? ToMapBoundingBox(this BoundingBox specBoundingBox)
    {
        if (specBoundingBox is null || specBoundingBox.NorthEast is null || specBoundingBox.SouthWest is null) { return null; }
        // Both corners were checked non-null above, so the north-east conversion is unwrapped with
        // Value.
        return new GeoBounds(specBoundingBox.NorthEast.ToGeoCoordinate()!.Value, specBoundingBox.SouthWest.ToGeoCoordinate());
    }

    public static GeoCoordinate? ToGeoCoordinate(this GeoPoint? specGeoPoint)
    {
        if (specGeoPoint is null) { return null; }
        return new GeoCoordinate(specGeoPoint.Latitude, specGeoPoint.Longitude);
    }
}
