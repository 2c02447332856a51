/*
 * Stores CommsStatusDisconnectInfo items through the generic item repository, adding no members of
 * its own.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Status;

public interface ICommsStatusDisconnectInfoRepository : IItemRepository<CommsStatusDisconnectInfo>
{
}
