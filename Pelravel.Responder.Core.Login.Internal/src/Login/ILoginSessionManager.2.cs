/*
 * Controls the login session lifecycle: it starts a new session or refreshes the current one, both
 * reporting progress through a login state callback and optionally requesting permissions, and it
 * also logs out, ends sessions and raises a locked event.
 */
namespace Pelravel.Responder.Core.Login.Internal.Login;

public interface ILoginSessionManager
{
    event EventHandler? SessionLocked;

    Task StartNewLoginSessionAsync(
        Action<Core.Login.Login.LoginState> updateLoginState,
        bool requestPermissions,
        CancellationToken cancellationToken
    );

    Task RefreshLoginSessionAsync(
        Action<Core.Login.Login.LoginState> updateLoginState,
        bool requestPermissions,
        CancellationToken cancellationToken
    );

    Task LogOutSessionAsync();

    Task EndLoginSessionAsync();
}
