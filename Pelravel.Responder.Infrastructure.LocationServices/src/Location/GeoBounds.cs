/*
 * A rectangle on the map given by its north-east and south-west corners.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Location;

public record GeoBounds(GeoCoordinate NorthEast, GeoCoordinate? SouthWest);
