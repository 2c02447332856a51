/*
 * Stores each user's PIN record as one item in a global-scope, versioned collection, using the
 * record's UserId as the item id.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Login.Internal.Models.PinInfo;

public class GlobalUserPinInfoRepository : BaseCollectionRepositoryVersioned<UserPinInfo>, IUserPinInfoRepository
{
    public GlobalUserPinInfoRepository(
        IObjectDatabase database,
        ILogger<GlobalUserPinInfoRepository> logger)
        : base(RepositoryScope.Global, database, logger, ItemType.PinInfo, "Core", "Pins", true)
    {
    }

    /// <summary>
    /// Item identity comes from UserId alone, so records that share a UserId share an id.
    /// </summary>
    protected override string GetId(UserPinInfo value)
    {
        return value.UserId;
    }
}
