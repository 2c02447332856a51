using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Microsoft.Extensions.Logging;
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories
{
    public class CadPreviousIncidentsRepository : BaseCollectionRepositoryUpgradable<SavedPreviousIncidents>, ICadPreviousIncidentsRepository
    {
        /// <summary>
        /// No upgrade step is registered next to this version, so the class has no conversion for
        /// any other stored version.
        /// </summary>
        private static readonly Version s_currentVersion = new(1, 0, 0, 0);

        public CadPreviousIncidentsRepository(IObjectDatabase database, ILogger<CadPreviousIncidentsRepository> logger) :
            base(RepositoryScope.UserInAgency, database, logger, ItemType.CadPreviousIncidents, "Cad", "PreviousIncidents")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedPreviousIncidents> builder)
        {
            builder.SetupCurrent(s_currentVersion);
        }

        /// <summary>
        /// Uses the incident id as the entry id, so each incident has a single stored entry of
        /// previous incidents.
        /// </summary>
        protected override string GetId(SavedPreviousIncidents value)
        {
            return value.IncidentId;
        }
    }
}
