/*
 * Snapshot of a session: access-token expiry, the last online authentication time, and the user,
 * if any.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionInfo;

public interface ISessionInfo
{
    DateTimeOffset AccessTokenExpiration { get; }

    DateTimeOffset LastOnlineAuthTime { get; }

    IUser? User { get; }
}
