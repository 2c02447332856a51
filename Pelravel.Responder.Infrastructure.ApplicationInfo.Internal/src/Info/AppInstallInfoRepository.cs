/*
 * Persists SavedAppInstallInfo records at global repository scope through the versioned base
 * repository, configured with the AppInstallId item type and the "Core" and "AppInstallInfo"
 * names; all behaviour comes from that base class.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info
{
    public class AppInstallInfoRepository : BaseItemRepositoryVersioned<SavedAppInstallInfo>, IAppInstallInfoRepository
    {
        public AppInstallInfoRepository(IObjectDatabase database, ILogger<AppInstallInfoRepository> logger)
            : base(RepositoryScope.Global, database, logger, ItemType.AppInstallId, "Core", "AppInstallInfo") { }
    }
}
