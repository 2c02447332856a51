/*
 * A location source whose position is set by hand.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public interface IDemoLocationSource
{
    void SetDemoLocation(ILocation location);
}
