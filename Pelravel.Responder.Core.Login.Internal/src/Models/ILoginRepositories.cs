/*
 * The repositories that the login part reads and writes: the PIN records of each user, the latest
 * session info, the signed-in user's tokens, the saved permissions, the session expiration and the
 * agency info.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Login.Internal.Models.PinInfo
{
    public interface IUserPinInfoRepository : ICollectionRepository<UserPinInfo>
    {
    }
}

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionInfo
{
    public interface ISessionInfoRepository : IItemRepository<SavedSessionInfo>
    {
    }
}

namespace Pelravel.Responder.Core.Login.Internal.Models.Tokens
{
    public interface IUserTokensRepository : IItemRepository<SavedUserTokens>
    {
    }
}

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions
{
    public interface ISavedPermissionsRepository : IItemRepository<SavedPermissions>
    {
    }
}

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration
{
    public interface ISessionExpirationRepository : IItemRepository<SavedSessionExpiration>
    {
    }
}

namespace Pelravel.Responder.Core.Login.Internal.Package
{
    public interface IAgencyInfoRepository : IItemRepository<SavedAgencyInfo>
    {
    }
}
