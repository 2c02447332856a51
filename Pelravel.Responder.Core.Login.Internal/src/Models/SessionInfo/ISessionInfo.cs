/*
 * Read-only view of the user, their access token expiry and the time they last authenticated
 * online.
 */
using Pelravel.Responder.Infrastructure.Identity.User;
using System;

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionInfo
{
    /// <summary>
    /// Useful for getting basic information about the currently logged in user
    /// </summary>
    public interface ISessionInfo
    {
        DateTimeOffset AccessTokenExpiration { get; }
        DateTimeOffset LastOnlineAuthTime { get; }
        IUser User { get; }
    }
}
