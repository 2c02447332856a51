/*
 * Receives the locations a subscription decides to pass on; returns whether it handled them.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Infrastructure.LocationServices.Subscription;

public interface ILocationSubscriptionHandler
{
    Task<bool> HandleAsync(bool isLocationUpdate, ILocation currentLocation, SubscriptionTrigger triggerType, CancellationToken cancellationToken);
}
