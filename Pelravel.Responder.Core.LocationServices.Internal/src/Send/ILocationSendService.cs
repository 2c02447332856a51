/*
 * Contract for sending either the current location or a presence update without a location, each
 * tagged with a trigger type and returning a bool.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.LocationServices.Internal.Send;

public interface ILocationSendService
{
    Task<bool> SendLocationAsync(TriggerType triggerType, ILocation currentLocation, CancellationToken cancellationToken);
    Task<bool> SendPresenceUpdateAsync(TriggerType triggerType, CancellationToken cancellationToken);
}
