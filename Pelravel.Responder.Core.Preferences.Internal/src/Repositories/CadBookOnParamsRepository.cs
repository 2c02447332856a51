using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using System;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public class CadBookOnParamsRepository : BaseItemRepositoryUpgradable<CadBookOnUserParams>, ICadBookOnParamsRepository
    {
        private static readonly Version s_threeFieldsVersion = new Version(1, 0, 0, 0);
        private static readonly Version s_currentVersion = new Version(2, 0, 0, 0);

        public CadBookOnParamsRepository(IObjectDatabase database, ILogger<CadBookOnParamsRepository> logger)
            : base(RepositoryScope.UserInAgency, database, logger, ItemType.CadBookOnUserParams, "Cad", "BookOnParams")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<CadBookOnUserParams> builder)
        {
            builder.SetupCurrent(s_currentVersion);
            builder.SetupObjectUpgrade<OldCadBookOnUserParams>(s_threeFieldsVersion, UpgradeFromThreeFields);
        }

        /// <summary>
        /// Unit number and role id carry over unchanged, and the single old coverage area becomes a
        /// one-element array. An old item with coverage area X therefore reads back with the
        /// coverage areas holding just X.
        /// </summary>
        private CadBookOnUserParams UpgradeFromThreeFields(OldCadBookOnUserParams oldCadBookOnUserParams)
        {
            return new CadBookOnUserParams
            {
                UnitNumber = oldCadBookOnUserParams.UnitNumber,
                CoverageAreaId = new[] { oldCadBookOnUserParams.CoverageAreaId },
                RoleId = oldCadBookOnUserParams.RoleId
            };
        }
    }
}
