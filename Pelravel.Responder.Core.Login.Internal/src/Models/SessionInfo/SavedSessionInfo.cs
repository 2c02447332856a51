/*
 * Stored session summary: the signed-in user, access token expiry, last online authentication time
 * and whether a refresh token exists.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionInfo;

public class SavedSessionInfo : ISessionInfo
{
    /// <summary>
    /// Takes a concrete User but exposes it as IUser. HasRefreshToken starts true, and both times
    /// stay at default until they are set.
    /// </summary>
    public SavedSessionInfo(User user)
    {
        User = user;
        HasRefreshToken = true;
    }
    public DateTimeOffset AccessTokenExpiration { get; set; }
    public DateTimeOffset LastOnlineAuthTime { get; set; }
    public IUser User { get; set; }
    public bool HasRefreshToken { get; set; }
}
