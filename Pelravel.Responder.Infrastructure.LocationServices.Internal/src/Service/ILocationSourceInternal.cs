/*
 * Adds explicit start and stop control to ILocationSource.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public interface ILocationSourceInternal : ILocationSource
{
    Task StartAsync();

    Task StopAsync();
}
