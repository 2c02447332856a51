using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

/// <summary>
/// A <see cref="ILocationSource" /> that is capable of starting and stopping.
/// </summary>
public interface ILocationSourceInternal : ILocationSource {
    /// <summary>
    /// Starts the service publishing <see cref="ILocationSource.LocationUpdated" /> updates when available.
    /// </summary>
    /// <returns></returns>
    Task StartAsync();

    /// <summary>
    /// Stops the service publishing <see cref="ILocationSource.LocationUpdated" /> updates.
    /// </summary>
    /// <returns></returns>
    Task StopAsync();
}
