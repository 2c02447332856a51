/*
 * Stores the location policy (the trigger settings the server last pushed) for the session.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.LocationServices.Internal.Repository;

public interface ILocationPolicyRepository : IItemRepository<LocationTriggers>
{
}
