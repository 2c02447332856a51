using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Microsoft.Extensions.Logging;
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories
{
    public class CadIncidentCommentsRepository : BaseCollectionRepositoryUpgradable<SavedIncidentComments>, ICadIncidentCommentsRepository
    {
        /// <summary>
        /// Only this version is set up and no upgrade step is registered, so the class has no
        /// conversion for any other stored version.
        /// </summary>
        private static readonly Version s_currentVersion = new(1, 0, 0, 0);

        public CadIncidentCommentsRepository(IObjectDatabase database, ILogger<CadIncidentCommentsRepository> logger) :
            base(RepositoryScope.UserInAgency, database, logger, ItemType.CadIncidentComment, "Cad", "Comments")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedIncidentComments> builder)
        {
            builder.SetupCurrent(s_currentVersion);
        }

        /// <summary>
        /// Uses the incident id as the entry id, so each incident's comments map to a single stored
        /// entry.
        /// </summary>
        protected override string GetId(SavedIncidentComments value)
        {
            return value.IncidentId;
        }
    }
}
