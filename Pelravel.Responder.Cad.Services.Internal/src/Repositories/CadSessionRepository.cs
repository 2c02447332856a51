/*
 * Stores CAD session status and contents as a versioned item scoped to the agency, under the
 * CacheSession item type with the "Cad" and "Session" names.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Cad.Services.Internal.Repositories
{

public class CadSessionRepository : BaseItemRepositoryVersioned<SessionStatusAndContents>, ICadSessionRepository
{
    public CadSessionRepository(IObjectDatabase database, ILogger<CadSessionRepository> logger)
        : base(RepositoryScope.Agency, database, logger, ItemType.CacheSession, "Cad", "Session", true)
    {
    }
}
}
