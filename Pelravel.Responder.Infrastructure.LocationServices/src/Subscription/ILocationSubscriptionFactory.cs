/*
 * Starts a location subscription with the given policy: cadence and minimum interval in seconds,
 * distance in metres.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Subscription;

public interface ILocationSubscriptionFactory
{
    ILocationSubscription CreateNewPolicySubscription(ILocationSubscriptionHandler handler, int? cadence, int? distance, int? minimumInterval, int? emergencyCadence);
}
