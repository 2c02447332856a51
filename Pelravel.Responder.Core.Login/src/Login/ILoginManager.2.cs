using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Login.Login;

// LoginManager states to consume LoginStateEvent(s)
//
// Login states
// 0 LOGGED_OUT_PIN_UNAVAILABLE
// 1 LOGGED_OUT_PIN_AVAILABLE
// 2 LOGGED_IN
// 3 LOCKED
//
// In progress states
// 4 LOGGING_IN
// 5 UNLOCKING
// 6 RE_AUTHENTICATING
// 7 LOGGING_OUT
// 8 SWITCHING_USER
// 9 USER_PROVISIONING

/// <summary>
/// Provides access to LoginState and state transition actions, including login, unlock and logout.
/// </summary>
public interface ILoginManager
{
    /// <summary>
    /// Raised when: 
    /// - the login state has changed
    /// - in-progress tasks have been stopped due to a change of state
    /// </summary>
    event EventHandler<LoginStateEventArgs> StateChanged;

    /// <summary>
    /// Returns the current login state ie logged in, unlocking etc.
    /// </summary>
    LoginState State { get; }

    /// <summary>
    /// Transitions the login state to  LoggedOutPinUnavailable without performing the logout procedure associated with the regular (LoggedIn or Locked) logout process.
    /// Use this ONLY when a UserProvisioning operation fails and we need to reset the login state to LoggedOutPinUnavailable.
    /// </summary>
    Task<LoginState> SetLoggedOutStateAsync();
    
    /// <summary>
    /// Gets information on the number of attempts available before the account is locked and the unlock date.  
    /// </summary>
    Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync();

    /// <summary>
    /// Performs offline login with a PIN
    /// </summary>
    /// <param name="pin">The user's pin</param>
    /// <returns>The result of the login attempt.</returns>
    Task<LoginResult> LoginOfflineAsync(string pin);
    
    Task<LoginResult> LoginOnlineAsync(BrowserType browserType);

    /// <summary>
    /// Performs offline login with a PIN that was previously provisioned via offline login with Hello
    /// </summary>
    /// <returns>The result of the login attempt.</returns>
    Task<LoginResult> LoginOfflineHelloAsync();

    /// <summary>
    /// Reauthenticate the current user.
    /// </summary>
    Task<LoginResult> ReAuthenticateAsync(BrowserType browserType);

    Task<LoginResult> ForgottenPinLoginAsync(BrowserType browserType);

    /// <summary>
    /// Change agency with provided id.
    /// </summary>
    Task<LoginResult> ChangeAgencyAsync(string agencyId);
    
    /// <summary>
    /// Logout
    /// </summary>
    /// <returns>Returns the result of logging out</returns>
    Task<LogoutResult> LogoutAsync();

    /// <summary>
    /// This will shutdown the login manager. Ie, all login services will be shutdown.
    /// Result will be LoggedOutPinUnavailable. StateChanged event will be called first.
    /// </summary>
    /// <returns>Task</returns>
    Task ShutdownAsync();
}
