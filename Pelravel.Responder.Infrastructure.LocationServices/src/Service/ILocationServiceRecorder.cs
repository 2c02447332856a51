/*
 * Records the positions passed between Start and StopAsync, e.g. along a media capture.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public interface ILocationServiceRecorder
{
    void Start();

    Task<IEnumerable<ILocation>> StopAsync();
}
