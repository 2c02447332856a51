/*
 * One provider of positions. StatusChanged reports availability; LocationUpdated hands on each new
 * position.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public interface ILocationSource
{
    event EventHandler<bool>? StatusChanged;

    event EventHandler<ILocation?>? LocationUpdated;

    LocationSourceType Source { get; }

    bool IsAvailable { get; }

    ILocation? GetLastKnownLocation(TimeSpan? maxAge = null);

    Task<ILocation?> GetCurrentLocationAsync(TimeSpan maxAge, TimeSpan timeout, TimeoutBehavior timeoutBehavior = default);

    Task RefreshAccessAsync();
}
