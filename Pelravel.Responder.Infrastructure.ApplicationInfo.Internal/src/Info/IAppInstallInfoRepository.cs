/*
 * Item repository for the saved SavedAppInstallInfo record, adding no members.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info
{
    public interface IAppInstallInfoRepository : IItemRepository<SavedAppInstallInfo>
    {
    }
}
