/*
 * Contract for the login session lifecycle: starting or refreshing a session while reporting
 * progress through a login state callback, optionally requesting permissions, logging out, ending
 * the session, and raising an event when the session locks.
 */
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Preferences.Models;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Login
{
    public interface ILoginSessionManager
    {
        event EventHandler SessionLocked;

        Task StartNewLoginSessionAsync(
            Action<LoginState> updateLoginState,
            bool requestPermissions,
            CancellationToken cancellationToken);

        Task RefreshLoginSessionAsync(
            Action<LoginState> updateLoginState,
            bool requestPermissions,
            CancellationToken cancellationToken);

        Task LogOutSessionAsync();
        Task EndLoginSessionAsync();
    }
}
