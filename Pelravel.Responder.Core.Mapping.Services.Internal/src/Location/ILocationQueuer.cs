/*
 * Contracts for creating location queuers that pass each queued location to a supplied async
 * processor, and that the caller starts and stops.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public interface ILocationQueuer : IDisposable
{
    void Start(bool queueLastKnownLocation = true);
    void Stop();
    void QueueLastKnownLocation();
}

public interface ILocationQueuerService
{
    public delegate Task LocationProcessor(ILocation location, CancellationToken cancellationToken);
    ILocationQueuer CreateQueuer(LocationProcessor processor);
}
