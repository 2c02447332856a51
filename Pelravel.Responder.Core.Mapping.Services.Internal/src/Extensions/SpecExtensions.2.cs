/*
 * Converts the agency spec's bounding box and points into location types, returning null instead
 * of throwing when parts are missing.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using SpecBoundingBox = Pelravel.Responder.Core.Configuration.Models.Agency.GisData.BoundingBox;
using SpecGeoPoint = Pelravel.Responder.Core.Configuration.Models.Agency.GisData.GeoPoint;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions
{
    public static class SpecExtensions
    {
        public static GeoBounds? ToMapBoundingBox(this SpecBoundingBox specBoundingBox)
        {
            // A missing corner on either side yields no box at all.
            if (specBoundingBox == null ||
                specBoundingBox.NorthEast == null ||
                specBoundingBox.SouthWest == null)
            {
                return null;
            }

            // Both corners were checked above, so the north-east conversion cannot be null here.
            return new GeoBounds(specBoundingBox.NorthEast.ToGeoCoordinate()!.Value,
                                 specBoundingBox.SouthWest.ToGeoCoordinate());
        }

        public static GeoCoordinate? ToGeoCoordinate(this SpecGeoPoint specGeoPoint)
        {
            if (specGeoPoint == null)
            {
                return null;
            }
            // Latitude comes first, then longitude.
            return new GeoCoordinate(specGeoPoint.Latitude, specGeoPoint.Longitude);
        }
    }
}
