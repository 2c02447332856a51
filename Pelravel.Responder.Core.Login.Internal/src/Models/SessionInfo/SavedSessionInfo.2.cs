/*
 * Holds saved session state: the signed-in user, the access-token expiry, the last online
 * authentication time and whether a refresh token exists.
 */
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Storage;

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionInfo;

public class SavedSessionInfo : ISessionInfo
{
    public bool HasRefreshToken { get; set; } = true;

    /// <summary>
    /// Takes a concrete User but exposes it as IUser and accepts IUser replacements.
    /// </summary>
    public SavedSessionInfo(User user)
    {
        User = user;
    }
        
    public DateTimeOffset AccessTokenExpiration { get; set; }

    public DateTimeOffset LastOnlineAuthTime { get; set; }

    public IUser User { get; set; }
}
