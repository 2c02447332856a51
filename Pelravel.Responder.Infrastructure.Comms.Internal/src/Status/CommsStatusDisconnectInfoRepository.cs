/*
 * Stores CommsStatusDisconnectInfo items through the versioned item repository base; this class
 * only passes the user-only scope, item type, names and flag to the base constructor.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Status;

public class CommsStatusDisconnectInfoRepository
    : BaseItemRepositoryVersioned<CommsStatusDisconnectInfo>, ICommsStatusDisconnectInfoRepository
{
    public CommsStatusDisconnectInfoRepository(ILogger<CommsStatusDisconnectInfo> logger, IObjectDatabase database)
        : base(
            RepositoryScope.UserOnly,
            database,
            logger,
            ItemType.CommsStatusDisconnectInfo,
            "Core",
            "CommsStatusDisconnectInfo",
            true)
    {
    }
}
