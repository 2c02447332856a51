/*
 * Read-only view of a premise hazard address, copied field by field from its DTO at construction;
 * the DTO itself is not kept. Two coordinate pairs, the address point and the route point, each
 * become an optional GeoCoordinate, and ToString joins the address parts into one comma-separated
 * line.
 */
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Hazards
{
    public class CadPremiseHazardAddress : ICadPremiseHazardAddress
    {
        public CadPremiseHazardAddress(V2PremiseHazardAddress dto)
        {
            Description = dto.Description;
            UnitNumber = dto.UnitNumber;
            BuildingNumber = dto.BuildingNumber;
            ApartmentNumber = dto.ApartmentNumber;
            Floor = dto.Floor;
            HouseAddress = dto.HouseAddress;
            City = dto.City;
            State = dto.State;
            PostalCode = dto.PostalCode;
            ExtendedPostalCode = dto.ExtendedPostalCode;
            PhoneNumber = dto.PhoneNumber;

            IsVerified = dto.IsVerified;

            Location = CreateLocation(dto.Latitude, dto.Longitude);
            RouteLocation = CreateLocation(dto.RouteLatitude, dto.RouteLongitude);
        }

        public string Description { get; }

        public string UnitNumber { get; }

        public string BuildingNumber { get; }

        public string ApartmentNumber { get; }

        public string Floor { get; }

        public string HouseAddress { get; }

        public string City { get; }

        public string State { get; }

        public string PostalCode { get; }

        public string ExtendedPostalCode { get; }

        public string PhoneNumber { get; }

        public bool? IsVerified { get; }

        public GeoCoordinate? Location { get; }

        public GeoCoordinate? RouteLocation { get; }

        /// <summary>
        /// Returns null only when both values are missing; if one is missing it is replaced by
        /// zero, so latitude 45.2 with no longitude gives (45.2, 0).
        /// </summary>
        private static GeoCoordinate? CreateLocation(double? latitude, double? longitude)
        {
            if (latitude == null && longitude == null)
                return null;

            return new GeoCoordinate(latitude ?? default, longitude ?? default);
        }

        public override string ToString()
        {
            // Floor is prefixed with "Floor: " only when it has text, and PostalCode is used
            // unless it is blank, in which case ExtendedPostalCode takes its place.
            return Infrastructure.Util.Text.TextUtil.ConcatenateWithSeparator(
                ", ",
                HouseAddress,
                BuildingNumber,
                UnitNumber,
                ApartmentNumber,
                !string.IsNullOrWhiteSpace(Floor) ? $"Floor: {Floor}" : string.Empty,
                City,
                State,
                string.IsNullOrWhiteSpace(PostalCode) ? ExtendedPostalCode : PostalCode,
                PhoneNumber);
        }
    }
}
