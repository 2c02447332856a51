/*
 * Address of a hazard premise in which every member is nullable, IsVerified included, so a missing
 * verification flag is distinct from false. It holds both a Location and a separate RouteLocation
 * coordinate.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public interface ICadPremiseHazardAddress
{
    string? Description { get; }
    string? City { get; }
    string? State { get; }
    string? PostalCode { get; }
    string? ExtendedPostalCode { get; }
    string? PhoneNumber { get; }
    bool? IsVerified { get; }
    string? HouseAddress { get; }
    GeoCoordinate? Location { get; }
    GeoCoordinate? RouteLocation { get; }
}
