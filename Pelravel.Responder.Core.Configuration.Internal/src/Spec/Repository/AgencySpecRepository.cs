/*
 * Stores the agency's saved spec as a single agency-scoped item under the "Configuration" and
 * "Spec" names given to the base class. It registers s_currentVersion as the current version with
 * the upgrade builder, and no upgrade steps from older versions are configured.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Repository;

public class AgencySpecRepository : BaseItemRepositoryUpgradable<SavedSpec>, IAgencySpecRepository
{
    private static readonly Version s_currentVersion = new Version(100, 0, 0, 0);

    public AgencySpecRepository(IObjectDatabase database, ILogger<AgencySpecRepository> logger)
        : base(RepositoryScope.Agency, database, logger, ItemType.AgencySpec, "Configuration", "Spec")
    {
    }

    protected override void ConfigureUpgrades(IUpgradeBuilder<SavedSpec> builder)
    {
        builder.SetupCurrent(s_currentVersion);
    }
}
