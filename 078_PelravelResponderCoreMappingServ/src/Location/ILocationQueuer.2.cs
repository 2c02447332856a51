using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System.Threading.Tasks;
using System.Threading;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public interface ILocationQueuerService
{
    public delegate Task LocationProcessor(ILocation location, CancellationToken cancellationToken);
    ILocationQueuer CreateQueuer(LocationProcessor processor);
}

public interface ILocationQueuer : IDisposable
{
    void Start(bool queueLastKnownLocation = true);
    void Stop();
    void QueueLastKnownLocation();
}
