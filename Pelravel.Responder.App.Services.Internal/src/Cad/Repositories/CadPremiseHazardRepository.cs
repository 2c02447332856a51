/*
 * Keeps the premise hazards saved for an incident as one upgradable collection entry, keyed by
 * IncidentId through GetId. The constructor hands the base a UserInAgency scope, the
 * CadPremiseHazards item type and the "Cad" and "V2PremiseHazards" names, and ConfigureUpgrades
 * declares the current version.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Microsoft.Extensions.Logging;
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories
{
    public class CadPremiseHazardRepository : BaseCollectionRepositoryUpgradable<SavedPremiseHazards>, ICadPremiseHazardRepository
    {
        private static readonly Version s_currentVersion = new(2, 0, 0, 0);

        public CadPremiseHazardRepository(IObjectDatabase database, ILogger<CadPremiseHazardRepository> logger) :
            base(RepositoryScope.UserInAgency, database, logger, ItemType.CadPremiseHazards, "Cad", "V2PremiseHazards")
        { 
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedPremiseHazards> builder)
        {
            builder.SetupCurrent(s_currentVersion);
        }

        /// <summary>
        /// The parameter is named key but is the saved value; its IncidentId becomes the entry id.
        /// </summary>
        protected override string GetId(SavedPremiseHazards key)
        {
            return key.IncidentId;
        }
    }
}
