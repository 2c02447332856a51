/*
 * The operating system's location source; Status is its location access status as text.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public interface IOsLocationSource : ILocationSource
{
    string? Status { get; }
}
