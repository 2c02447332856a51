/*
 * Pairs a geographic coordinate with the icon definition used to draw it.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.UnitLocations
{
    public interface ILocationInfo
    {
        GeoCoordinate Location { get; }
        IIconDefinition IconDefinition { get; }
    }
}
