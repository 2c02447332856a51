/*
 * Converts between this module's GIS request and result types and the generated location gateway
 * contracts. Requests get their geocoder from the configured data source, and boundary lookups are
 * switched on whenever a CAD agency key is supplied. Gateway replies are reduced to one best
 * match. Each enum mapping throws ArgumentOutOfRangeException for values it does not list.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis
{
    public static class GisServiceExtensions
    {
        /// <summary>
        /// Drops matches without a location, then picks the highest Score: scores of 80 with no
        /// location, 95 and 90 yield the 95 match. Equal scores keep their original order because
        /// the LINQ ordering is stable, and a null or empty collection gives null.
        /// </summary>
        public static IGisVerifyAddressResult? MostRelevantAddress(this
            ICollection<VerifiedAddressMatch>? results)
        {
            if (results == null)
            {
                return null;
            }

            return results
                .Where(x => x.MatchLocation != null)
                .OrderByDescending(x => x.Score)
                .Select(x => x.ToGisVerifyAddressResult())
                .FirstOrDefault();
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the suggestion is a GisSuggestAddressResult,
        /// which carries the gateway match copied field by field below.
        /// </summary>
        public static VerifyAddressRequest ToVerifyRequest(this IGisSuggestAddressResult suggestAddress, bool useLookupBoundary, DataSource? dataSource, string? cadAgencyKey)
        {
            var suggestion = (GisSuggestAddressResult)suggestAddress;

            // Passing an agency key turns on boundary lookup even when useLookupBoundary is false.
            return new VerifyAddressRequest
            {
                Address = suggestion.Match.Address,
                LocationName = suggestion.Match.LocationName,
                Apartment = suggestion.Match.Apartment,
                Building = suggestion.Match.Building,
                Floor = suggestion.Match.Floor,
                City = suggestion.Match.City,
                State = suggestion.Match.State,
                ZipCode = suggestion.Match.ZipCode,
                MagicKey = suggestion.Match.MagicKey,
                LookupBoundaries = useLookupBoundary || cadAgencyKey != null,
                LookupCADBoundariesForAgencyKey = cadAgencyKey,
                Geocoder = dataSource.ToGeoCoder(),
            };
        }

        /// <summary>
        /// City is sent only for the Intrado geocoder; a null proximity, or a location without
        /// coordinates, leaves those fields null.
        /// </summary>
        public static AddressSuggestRequest ToSuggestRequest(this GisAddressRequest request, DataSource? dataSource, ILocation? location)
        {
            var geoCoder = dataSource.ToGeoCoder();

            return new AddressSuggestRequest
            {
                Address = request.Address,
                City = geoCoder.RequiresCity() ? request.City : null,
                Geocoder = geoCoder,
                Proximity = request.Proximity?.ToProximity(),
                SearchLocation = location.ToMapPoint(),
            };
        }

        /// <summary>
        /// Null when either the location or its coordinate is missing.
        /// </summary>
        private static MapPoint? ToMapPoint(this ILocation? location)
        {
            var coordinate = location?.GeoCoordinate;
            if (coordinate == null)
            {
                return null;
            }

            return new MapPoint
            {
                Latitude = coordinate.Value.Latitude,
                Longitude = coordinate.Value.Longitude
            };
        }

        /// <summary>
        /// Here and Near both search around the caller's location, while Far sends no proximity.
        /// </summary>
        private static Proximity ToProximity(this Configuration.Models.Shared.FieldTypes.Impl.AddressFieldTypeProximity proximity) =>
            proximity switch
            {
                Configuration.Models.Shared.FieldTypes.Impl.AddressFieldTypeProximity.Here => Proximity.CallerLocation,
                Configuration.Models.Shared.FieldTypes.Impl.AddressFieldTypeProximity.Near => Proximity.CallerLocation,
                Configuration.Models.Shared.FieldTypes.Impl.AddressFieldTypeProximity.Far => Proximity.None,
                _ => throw new ArgumentOutOfRangeException(nameof(proximity), proximity, null)
            };
        
        /// <summary>
        /// A null data source matches no case and throws here.
        /// </summary>
        private static Geocoders ToGeoCoder(this DataSource? dataSource) =>
            dataSource switch
            {
                DataSource.PelravelGeocoder => Geocoders.Local,
                DataSource.UtahGeocoder => Geocoders.Intrado,
                DataSource.EsriOnline => Geocoders.Esri,
                _ => throw new ArgumentOutOfRangeException(nameof(dataSource), dataSource, null)
            };
        
        private static bool RequiresCity(this Geocoders geocoder) =>
            geocoder == Geocoders.Intrado;
        
        public static IGisVerifyAddressResult ToGisVerifyAddressResult(this VerifiedAddressMatch match) =>
            new GisVerifyAddressResult(match);

        public static LookupRequestLookupType ToAddressLookupType(this GisLocationRequestLookupType locationRequestLookupType) =>
            locationRequestLookupType switch
            {
                GisLocationRequestLookupType.Address => LookupRequestLookupType.Reverse,
                GisLocationRequestLookupType.Intersection => LookupRequestLookupType.Street,
                _ => throw new ArgumentOutOfRangeException(nameof(locationRequestLookupType), locationRequestLookupType, null)
            };

        /// <summary>
        /// Address lookups become reverse geocoding and intersection lookups become street lookups;
        /// an agency key forces boundary lookup, as in ToVerifyRequest.
        /// </summary>
        public static LookupRequest ToLookupRequest(this GisLookupRequest locationRequest, DataSource? dataSource) =>
            new LookupRequest
            {
                Latitude = locationRequest.Latitude,
                Longitude = locationRequest.Longitude,
                LookupType = locationRequest.LocationRequestLookupType.ToAddressLookupType(),
                LookupBoundaries = locationRequest.LookupBoundaries || locationRequest.CadAgencyKey != null,
                LookupCADBoundariesForAgencyKey = locationRequest.CadAgencyKey,
                Geocoder = dataSource.ToGeoCoder(),
            };
    }
}
