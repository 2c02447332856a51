using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Cad.Services.Internal.Repositories
{
    public class CadPreviousIncidentsRepository : BaseCollectionRepositoryUpgradable<SavedPreviousIncidents>, ICadPreviousIncidentsRepository
    {
        private static readonly Version s_currentVersion = new Version(1, 0, 0, 0);
        
        /// <summary>
        /// Uses session scope, like the other CAD repositories here except provisioning, which uses
        /// common scope.
        /// </summary>
        public CadPreviousIncidentsRepository(IObjectDatabase database, ILogger<CadPreviousIncidentsRepository> logger)
            : base(RepositoryScope.Session, database, logger, ItemType.CadPreviousIncidents, "Cad", "PreviousIncidents")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedPreviousIncidents> builder)
        {
            builder.SetupCurrent(s_currentVersion);
        }

        /// <summary>
        /// Entries are keyed by IncidentId, so saving a second value with the same IncidentId
        /// targets the same id.
        /// </summary>
        protected override string GetId(SavedPreviousIncidents value)
        {
            return value.IncidentId;
        }
    }
}
