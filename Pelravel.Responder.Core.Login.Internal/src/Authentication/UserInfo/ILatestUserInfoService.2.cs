/*
 * Identity source that can be updated with a user and tokens, either of which may be null, or
 * cleared.
 */
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;

public interface ILatestUserInfoService : IIdentitySource
{
    Task UpdateAsync(IUser? user, IUserTokens? userTokens);

    Task ClearAsync();
}
