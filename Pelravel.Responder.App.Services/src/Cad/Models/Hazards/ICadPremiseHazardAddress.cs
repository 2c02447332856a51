/*
 * Read-only address of a premise hazard, with text fields for the place and a phone number, a
 * nullable verification flag, and two optional coordinates.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Cad.Models.Hazards;

public interface ICadPremiseHazardAddress
{
    string Description { get; }
    string City { get; }
    string State { get; }
    string PostalCode { get; }
    string ExtendedPostalCode { get; }
    string PhoneNumber { get; }
    bool? IsVerified { get; }
    string HouseAddress { get; }
    GeoCoordinate? Location { get; }
    GeoCoordinate? RouteLocation { get; }
}
