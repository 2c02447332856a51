/*
 * Keeps the dispatch session status and contents on the device as one versioned item. All storage
 * work happens in the base repository. This class only supplies the device scope, the session item
 * type, the Cad and Session names and a true flag.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories;

public class CadSessionRepository : BaseItemRepositoryVersioned<SessionStatusAndContents>, ICadSessionRepository
{
    public CadSessionRepository(IObjectDatabase database, ILogger<CadSessionRepository> logger)
        : base(RepositoryScope.Agency, database, logger, ItemType.CadSession, "Cad", "Session", true)
    {
    }
}
