/*
 * Contract for applying a new set of location triggers asynchronously, with a cancellation token.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using System.Threading.Tasks;
using System.Threading;

namespace Pelravel.Responder.Core.LocationServices.Internal.Policy;

public interface ILocationPolicyHandler
{
    Task UpdateLocationPolicyAsync(LocationTriggers locationPolicy, CancellationToken cancellationToken);
}
