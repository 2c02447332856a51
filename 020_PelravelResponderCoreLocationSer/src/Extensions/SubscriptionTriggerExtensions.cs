using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Subscription;

namespace Pelravel.Responder.Core.LocationServices.Internal.Extensions
{
    public static class SubscriptionTriggerExtensions
    {
        public static TriggerType ConvertToStreamingDto(this SubscriptionTrigger triggerType) =>
            triggerType switch
            {
                SubscriptionTrigger.PassiveCellSectorManagement => TriggerType.PassiveCellSectorManagement,
                SubscriptionTrigger.PassiveNetworkSectorManagement => TriggerType.PassiveNetworkSectorManagement,
                SubscriptionTrigger.PassiveWifiSectorManagement => TriggerType.PassiveWifiSectorManagement,
                SubscriptionTrigger.Manual => TriggerType.Manual,
                _ => throw new ArgumentOutOfRangeException(nameof(triggerType), triggerType, null)
            };
    }
}
