/*
 * Keeps one UserPinInfo per user in a global, versioned collection under the UserPinInfo item type.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Login.Internal.Models.PinInfo;

public class GlobalUserPinInfoRepository : BaseCollectionRepositoryVersioned<UserPinInfo>, IUserPinInfoRepository
{
    public GlobalUserPinInfoRepository(IObjectDatabase database, ILogger<GlobalUserPinInfoRepository> logger)
        : base(RepositoryScope.Global, database, logger, ItemType.UserPinInfo, "Core", "Pins", true)
    {
    }

    /// <summary>
    /// The collection id is UserId, so two records with the same UserId resolve to the same entry.
    /// </summary>
    protected override string GetId(UserPinInfo value)
    {
        return value.UserId;
    }
}
