/*
 * Pairs a geographic coordinate with the icon definition used to draw it on the map.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.UnitLocations;

public interface ILocationInfo
{
    public GeoCoordinate Location { get; }
    
    public IIconDefinition IconDefinition { get; }
}
