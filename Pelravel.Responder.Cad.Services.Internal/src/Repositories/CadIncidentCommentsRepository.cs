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
    public class CadIncidentCommentsRepository : BaseCollectionRepositoryUpgradable<SavedIncidentComments>, ICadIncidentCommentsRepository
    {
        private static readonly Version s_currentVersion = new Version(1, 0, 0, 0);
        
        public CadIncidentCommentsRepository(IObjectDatabase database, ILogger<CadIncidentCommentsRepository> logger)
            : base(RepositoryScope.Session, database, logger, ItemType.CadIncidentComments, "Cad", "Comments")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedIncidentComments> builder)
        {
            builder.SetupCurrent(s_currentVersion);
        }

        /// <summary>
        /// Each entry is keyed by its IncidentId, so two saved values with the same IncidentId map
        /// to the same id in the collection.
        /// </summary>
        protected override string GetId(SavedIncidentComments value)
        {
            return value.IncidentId;
        }
    }
}
