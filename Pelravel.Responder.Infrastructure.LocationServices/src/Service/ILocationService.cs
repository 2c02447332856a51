/*
 * The device's position for the rest of the program. It forwards to one current location source,
 * chosen from the registered sources, and re-raises that source's events.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public interface ILocationService
{
    event EventHandler<bool>? StatusChanged;

    event EventHandler<ILocation?>? LocationUpdated;

    IEnumerable<LocationSourceType> AvailableSources { get; }

    ILocationSource? CurrentSource { get; }

    bool IsAvailable { get; }

    void ClearSource();

    void FireAndForgetSetSource(LocationSourceType source);

    Task SetSourceAsync(LocationSourceType source);

    ILocation? GetLastKnownLocation(TimeSpan? maxAge = null);

    Task<ILocation?> GetCurrentLocationAsync(TimeSpan recentLocationAge, TimeSpan timeout, TimeoutBehavior timeoutBehavior = default);

    Task RefreshAccessAsync();
}
