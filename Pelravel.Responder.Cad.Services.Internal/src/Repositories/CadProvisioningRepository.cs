using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Repositories
{
    public class CadProvisioningRepository : BaseItemRepositoryUpgradable<SavedCadProvisioning>, ICadProvisioningRepository
    {
        private static readonly Version s_currentWrappedVersion = new Version(2, 0, 0, 0);
        private static readonly Version s_notWrappedVersion = new Version(1, 0, 0, 0);

        public CadProvisioningRepository(IObjectDatabase database, ILogger<CadProvisioningRepository> logger)
            : base(RepositoryScope.Common, database, logger, ItemType.CommonCadServiceData, "Cad", "Provisioning")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedCadProvisioning> builder)
        {
            builder.SetupCurrent(s_currentWrappedVersion);
            builder.SetupObjectUpgrade<JObject>(s_notWrappedVersion, UpgradeNonWrapped);
        }

        private SavedCadProvisioning UpgradeNonWrapped(JObject obj)
        {
            // None of the old object's content is copied: the result holds a null
            // CADProvisioningV2, the string "1.0.0" and true. The cast on null selects the
            // constructor overload that takes CADProvisioningV2.
            var upgrade = new SavedCadProvisioning((CADProvisioningV2)null, "1.0.0", true);
            return upgrade;
        }
    }
}
