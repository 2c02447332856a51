/*
 * Persists one SavedSessionInfo as a versioned item in global scope, under the
 * "Core"/"SessionInfo" names and the SessionInfo item type.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionInfo;

public class SessionInfoRepository : BaseItemRepositoryVersioned<SavedSessionInfo>, ISessionInfoRepository
{
    public SessionInfoRepository(
        IObjectDatabase database,
        ILogger<SessionInfoRepository> logger)
        : base(RepositoryScope.Global, database, logger, ItemType.SessionInfo, "Core", "SessionInfo", true)
    {
    }
}
