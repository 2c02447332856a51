/*
 * Stores the user's monitored areas as a collection of strings through the versioned base
 * repository, with no upgrade steps. The preferences service replaces a missing collection with an
 * empty list on load and saves changes through its monitor-area wrapper.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public class CadMonitorAreasRepository : BaseItemRepositoryVersioned<ICollection<string>>, ICadMonitorAreasRepository
    {
        public CadMonitorAreasRepository(IObjectDatabase database, ILogger<CadMonitorAreasRepository> logger)
            : base(RepositoryScope.UserInAgency, database, logger, ItemType.CadMonitorAreas, "Cad", "MonitorAreas", true)
        {
        }
    }
}
