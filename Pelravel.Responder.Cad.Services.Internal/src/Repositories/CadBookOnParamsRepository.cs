using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Cad.Services.Internal.Repositories
{
    public class CadBookOnParamsRepository : BaseItemRepositoryUpgradable<CadBookOnUserParams>, ICadBookOnParamsRepository
    {
        private static readonly Version s_currentVersion = new Version(2, 0, 0, 0);
        /// <summary>
        /// Version of the older three-field shape, in which CoverageAreaId held a single value
        /// rather than an array.
        /// </summary>
        private static readonly Version s_threeFieldsVersion = new Version(1, 0, 0, 0);

        public CadBookOnParamsRepository(IObjectDatabase database, ILogger<CadBookOnParamsRepository> logger)
            : base(RepositoryScope.Session, database, logger, ItemType.CadServiceData, "Cad", "BookOnParams")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<CadBookOnUserParams> builder)
        {
            builder.SetupCurrent(s_currentVersion);
            builder.SetupObjectUpgrade<OldCadBookOnUserParams>(s_threeFieldsVersion, UpgradeFromThreeFields);
        }

        private CadBookOnUserParams UpgradeFromThreeFields(OldCadBookOnUserParams oldCadBookOnUserParams)
        {
            var cadBookOnUserParams = new CadBookOnUserParams();
            cadBookOnUserParams.UnitNumber = oldCadBookOnUserParams.UnitNumber;
            // Wraps the single old area in a one-element array, so an old value X becomes [X]; a
            // null old value becomes an array holding one null.
            cadBookOnUserParams.CoverageAreaId = new[] { oldCadBookOnUserParams.CoverageAreaId };
            cadBookOnUserParams.RoleId = oldCadBookOnUserParams.RoleId;
            return cadBookOnUserParams;
        }
    }
}
