/*
 * Persists one SavedSessionExpiration as a cached, versioned item in global scope, passing the
 * SessionExpiration item type and the "Core"/"SessionExpiration" names to its base repository.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration;

public class SessionExpirationRepository : BaseCachedItemRepositoryVersioned<SavedSessionExpiration>, ISessionExpirationRepository
{
    public SessionExpirationRepository(
        IObjectDatabase database,
        ILogger<SessionExpirationRepository> logger)
        : base(RepositoryScope.Global, database, logger, ItemType.SessionExpiration, "Core", "SessionExpiration", true)
    {
    }
}
