/*
 * Drives sign-in and sign-out. It holds the current LoginState and raises StateChanged on
 * transitions. It offers PIN, online, Hello, re-authentication, forgotten-PIN and agency-change
 * logins, each returning a LoginResult. Logout returns a LogoutResult.
 */
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Login.Login;

public interface ILoginManager
{
    LoginState State { get; }

    event EventHandler<LoginStateEventArgs> StateChanged;

    bool RestartRequired { get; }

    Task<LoginState> SetLoggedOutStateAsync();

    Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync();

    Task<LoginResult> AuthenticatePinAsync(string pin);

    Task<LoginResult> LoginOfflineAsync(string pin);

    Task<LoginResult> LoginOnlineAsync(BrowserType browserType);

    Task<LoginResult> LoginOfflineHelloAsync();

    Task<LoginResult> ReAuthenticateAsync(BrowserType browserType);

    Task<LoginResult> ForgottenPinLoginAsync(BrowserType browserType);

    Task<LoginResult> ChangeAgencyAsync(string agencyId);

    Task<LogoutResult> LogoutAsync();

    Task ShutdownAsync();
}
