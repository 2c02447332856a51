/*
 * Why a subscription handed a location to its handler.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Subscription;

public enum SubscriptionTrigger
{
    /// <summary>
    /// The first update when the subscription starts.
    /// </summary>
    ManualHere,
    Cadence,
    Distance,
    /// <summary>
    /// The last known location, on request.
    /// </summary>
    LastKnown,
    /// <summary>
    /// The final update before the subscription ends; the handler knows what asked for it.
    /// </summary>
    SentUpdateRequest
}
