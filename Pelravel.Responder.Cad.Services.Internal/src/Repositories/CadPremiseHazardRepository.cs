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
    /// <summary>
    /// WARNING: JSON files currently used to save data must specify "V2" explicitly in their name.
    /// </summary>
    public class CadPremiseHazardRepository : BaseCollectionRepositoryUpgradable<SavedPremiseHazards>, ICadPremiseHazardRepository
    {
        private static readonly Version s_currentVersion = new Version(2, 0, 0, 0);
        
        /// <summary>
        /// The "V2PremiseHazards" name is passed to the base class; it carries the V2 prefix that
        /// the class summary requires for the saved JSON files, so renaming it breaks that rule.
        /// </summary>
        public CadPremiseHazardRepository(IObjectDatabase database, ILogger<CadPremiseHazardRepository> logger) : 
            base(RepositoryScope.Session, database, logger, ItemType.CadPremiseHazards, "Cad", "V2PremiseHazards")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedPremiseHazards> builder)
        {
            builder.SetupCurrent(s_currentVersion);
        }

        /// <summary>
        /// The parameter is named key but holds the saved value; its IncidentId becomes the
        /// collection id.
        /// </summary>
        protected override string GetId(SavedPremiseHazards key)
        {
            return key.IncidentId;
        }
    }
}
