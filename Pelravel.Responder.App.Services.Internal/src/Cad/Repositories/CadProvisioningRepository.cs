using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories
{
    public class CadProvisioningRepository : BaseItemRepositoryUpgradable<SavedCadProvisioning>, ICadProvisioningRepository
    {
        private static readonly Version s_currentWrappedVersion = new(2, 0, 0, 0);
        private static readonly Version s_notWrappedVersion = new(1, 0, 0, 0);

        public CadProvisioningRepository(IObjectDatabase database, ILogger<CadProvisioningRepository> logger) : 
            base(RepositoryScope.Global, database, logger, ItemType.CadConfiguration, "Cad", "Provisioning")
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<SavedCadProvisioning> builder)
        {
            builder.SetupCurrent(s_currentWrappedVersion);
            builder.SetupObjectUpgrade<JObject>(s_notWrappedVersion, UpgradeNonWrapped);
        }

        private SavedCadProvisioning? UpgradeNonWrapped(JObject obj)
        {
            return new SavedCadProvisioning(null, "1.0.0", true);
        }
    }
}
