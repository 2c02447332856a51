/*
 * Copies a hazard address from the streamed record, derives the main and route coordinates, and
 * formats a one-line display string.
 */
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Hazards;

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

        // Location and RouteLocation are built separately, so either can be null while the other
        // is set.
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
    /// Returns null only when both parts are missing; a single missing part becomes 0, so latitude
    /// 45.5 with no longitude gives (45.5, 0).
    /// </summary>
    static GeoCoordinate? CreateLocation(double? latitude, double? longitude)
    {
        if (!latitude.HasValue && !longitude.HasValue)
        {
            return null;
        }

        return new GeoCoordinate(latitude ?? default, longitude ?? default);
    }

    /// <summary>
    /// Joins the parts with ", " in a fixed order. A non-blank floor gets a "Floor: " prefix, and a
    /// blank postal code falls back to the extended postal code.
    /// </summary>
    public override string ToString()
    {
        return TextUtil.ConcatenateWithSeparator(", ",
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
