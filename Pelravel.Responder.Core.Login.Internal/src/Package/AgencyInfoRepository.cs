/*
 * Persists the single SavedAgencyInfo record that AgencyInfoService restores at startup and
 * overwrites after each update. All storage behaviour comes from the cached, versioned base class
 * that this constructor configures.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Core.Login.Internal.Package;

public class AgencyInfoRepository : BaseCachedItemRepositoryVersioned<SavedAgencyInfo>, IAgencyInfoRepository
{
    /// <summary>
    /// Registered in RepositoryScope.Global under the AgencyInfo item type; the remaining arguments
    /// go unchanged to the base class.
    /// </summary>
    public AgencyInfoRepository(IObjectDatabase database, ILogger<AgencyInfoRepository> logger)
        : base(
            RepositoryScope.Global,
            database,
            logger,
            ItemType.AgencyInfo,
            "Package",
            "AgencyInfo",
            true)
    {
    }
}
