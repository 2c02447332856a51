/*
 * Exposes a map position and icon for a CAD object, either of which may be null, with an event
 * raised when the position updates.
 */
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Cad.Models
{
    public interface ICadLocationEntity
    {
        event EventHandler? LocationUpdated;

        GeoCoordinate? Location { get; }
        IIconDefinition? Icon { get; }
    }
}
