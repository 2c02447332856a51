/*
 * Translates the location-subscription trigger setting into the streaming gateway's trigger type,
 * throwing for any value that has no mapping.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;

namespace Pelravel.Responder.Core.LocationServices.Internal.Extensions
{
    public static class SubscriptionTriggerExtensions
    {
        /// <summary>
        /// Two names change on the way: a manual here request becomes Connect and a last-known
        /// request becomes Immediate, while Cadence and Distance map to themselves.
        /// </summary>
        public static TriggerType ConvertToStreamingDto(this SubscriptionTrigger triggerType) =>
            triggerType switch
            {
                SubscriptionTrigger.ManualHere => TriggerType.Connect,
                SubscriptionTrigger.Cadence => TriggerType.Cadence,
                SubscriptionTrigger.Distance => TriggerType.Distance,
                SubscriptionTrigger.LastKnown => TriggerType.Immediate,
                _ => throw new ArgumentOutOfRangeException(nameof(triggerType), triggerType, null)
            };
    }
}
