/*
 * Manages the signed-in user's session identity across online sign-in, offline PIN sign-in and
 * sign-out, and supplies that session's tokens to other code. Online sign-in goes through the OIDC
 * client, then creates, updates or stages an ISessionUserInfo depending on whether a session
 * exists and whether the returned user differs. PIN sign-in goes through the PIN service and
 * creates a session only when none is active. Two slots guarded by one lock hold the session: the
 * active one and a staged next one, which UnloadIdentityAsync promotes. User data itself comes
 * from the latest-user-info service.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.Pin;
using Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Login.Internal.Authentication;

public class AuthenticationService(
    ILogger<AuthenticationService> logger,
    ILatestUserInfoService latestUserInfoService,
    ICommsStatusManager commsStatusManager,
    IPinAuthenticationService pinAuthenticationService,
    IOidcClientService oidcClientService,
    IFactory<ISessionUserInfo> sessionIdentityStateFactory
) : IAuthenticationService, IIdentitySource, IUserTokensSource, ISessionAware
{
    /// <summary>
    /// Guards both session slots so reads and writes from different threads see a consistent pair.
    /// </summary>
    private readonly object _lock = new object();

    /// <summary>
    /// Session whose tokens GetTokens returns; null while nobody is signed in.
    /// </summary>
    private ISessionUserInfo? _activeUserInfo;
    /// <summary>
    /// Session for a different user, built during sign-in but not activated until
    /// UnloadIdentityAsync swaps it in.
    /// </summary>
    private ISessionUserInfo? _nextUserUserInfo;

    private ISessionUserInfo? ActiveUserInfo
    {
        get
        {
            lock (_lock)
            {
                return _activeUserInfo;
            }
        }
        set
        {
            lock (_lock)
            {
                _activeUserInfo = value;
            }
        }
    }
    private ISessionUserInfo? NextUserUserInfo
    {
        get
        {
            lock (_lock)
            {
                return _nextUserUserInfo;
            }
        }
        set
        {
            lock (_lock)
            {
                _nextUserUserInfo = value;
            }
        }
    }

    public IUser? User => latestUserInfoService.User;
    public DateTimeOffset LastOnlineAuthTime => latestUserInfoService.LastOnlineAuthTime;

    #region Authentication

    public async Task<AuthenticationResult> AuthenticateOnlineAsync(OnlineAuthenticateType authenticateType,
        BrowserType browserType,
        CancellationToken cancellationToken)
    {
        logger.LogInformation("Authenticating online type={authenticateType}, browser={browserType}", authenticateType, browserType);

        // Only Reauthenticate lets the OIDC client reuse an existing browser session; Login and
        // ForgottenPin force a fresh sign-in.
        bool forceAuthentication = authenticateType != OnlineAuthenticateType.Reauthenticate;
        AuthenticationResult result = await OidcAuthenticateAsync(browserType, forceAuthentication, cancellationToken);
        // PIN counters and PIN are only touched when sign-in succeeded for the same user, so a
        // user switch never resets the previous user's PIN state.
        if (result is { Success: true, UserUpdated: false })
        {
            if (authenticateType is OnlineAuthenticateType.Login or OnlineAuthenticateType.ForgottenPin)
            {
                await pinAuthenticationService.ResetFailedPinAttemptsAsync(User?.Id);
            }

            if (authenticateType == OnlineAuthenticateType.ForgottenPin)
            {
                logger.LogInformation("Resetting PIN");
                await pinAuthenticationService.ResetPinAsync(User?.Id);
            }
        }

        return result;
    }

    public async Task<bool> IsOfflineAuthenticationAvailableAsync()
    {
        // False without a known user, so the PIN service is never queried with a null id.
        return User != null && await pinAuthenticationService.IsAuthenticationAvailableAsync(User.Id);
    }

    public Task<Login.Result.AuthenticationLockInfo> GetAuthenticationLockInfoAsync()
    {
        return pinAuthenticationService.GetAuthenticationLockInfoAsync(User?.Id);
    }

    public async Task<AuthenticationResult> AuthenticateOfflineAsync(string pin)
    {
        logger.LogInformation("Authenticating offline");
        // Requires a known user, since User is dereferenced without a check.
        AuthenticationResult result = await pinAuthenticationService.AuthenticateAsync(User!.Id, pin);
        if (result.Success)
        {
            await UpdateUserInfoFromOfflineLoginAsync();
        }
        return result;
    }

    /// <summary>
    /// Marks the user as signed in without checking a PIN and also clears the failed-attempt count,
    /// so the lockout starts afresh.
    /// </summary>
    public async Task<AuthenticationResult> AuthenticOfflineWithPinBypassAsync()
    {
        await UpdateUserInfoFromOfflineLoginAsync();
        await pinAuthenticationService.ResetFailedPinAttemptsAsync(User!.Id);
        return new AuthenticationResult { Success = true, UserUpdated = false };
    }

    private async Task UpdateUserInfoFromOfflineLoginAsync()
    {
        // Only the first sign-in of a session creates identity state; a PIN sign-in while a
        // session is active leaves it untouched.
        if (ActiveUserInfo == null)
        {
            ISessionUserInfo identityState = CreateNewUserInfo();
            // The new state is published before it is initialised and activated, so readers may
            // briefly see an uninitialised session.
            ActiveUserInfo = identityState;

            identityState.InitializeFromPinLogin();
            await identityState.ActivateAsync();
        }
    }

    private async Task<AuthenticationResult> OidcAuthenticateAsync(BrowserType browserType, bool forceAuthentication, CancellationToken cancellationToken)
    {
        var result = new AuthenticationResult();
        // Any exception, including cancellation thrown by the client, is caught, reported to the
        // comms status manager and logged, and the result is returned without Success having been
        // set.
        try
        {
            IOidcLoginResult loginResult = await oidcClientService.AuthenticateAsync(browserType, forceAuthentication, cancellationToken);
            if (loginResult.IsCancelled)
            {
                result.Cancelled = true;
            }
            else if (loginResult.IsError)
            {
                // Comms failures map to ServerNotAvailable without a message; every other error
                // becomes Unknown and carries the client's error text.
                if (loginResult.ErrorType == IOidcResult.ResultErrorType.CommsError)
                {
                    result.ErrorType = LoginErrorType.ServerNotAvailable;
                }
                else
                {
                    result.ErrorType = LoginErrorType.Unknown;
                    result.ErrorMessage = loginResult.Error;
                }
            }
            else
            {
                // Successful result
                bool userUpdated = UserUpdated(User, loginResult.User);

                result.UserUpdated = userUpdated;
                result.Success = true;
                result.AuthenticationTime = loginResult.AuthenticationTime;

                await UpdateUserInfoFromSuccessfulOidcLogin(loginResult, userUpdated, cancellationToken);
            }
        }
        catch (Exception e)
        {
            commsStatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);
            logger.LogEndOperationFailure(e, "Authentication failed");
        }

        return result;
    }

    private async Task UpdateUserInfoFromSuccessfulOidcLogin(
        IOidcLoginResult loginResult, bool userUpdated, CancellationToken cancellationToken)
    {
        // With no active session a new one is created and activated at once; for a different user
        // it is only staged; for the same user the active session's tokens are updated in place.
        if (ActiveUserInfo == null)
        {
            ISessionUserInfo identityState = CreateNewUserInfo();
            ActiveUserInfo = identityState;
            identityState.InitializeFromOidcLogin(loginResult, cancellationToken);
            await identityState.ActivateAsync();
        }
        else if (userUpdated)
        {
            ISessionUserInfo identityState = CreateNewUserInfo();
            NextUserUserInfo = identityState;
            identityState.InitializeFromOidcLogin(loginResult, cancellationToken);
        }
        else
        {
            await ActiveUserInfo.UpdateFromOidcLoginAsync(loginResult, cancellationToken);
        }
    }

    private ISessionUserInfo CreateNewUserInfo()
    {
        return sessionIdentityStateFactory.Create();
    }

    private bool UserUpdated(IUser? existingUser, IUser? newUser)
    {
        // A change of Id or Agency counts as a new user, but only when both users are known. For
        // example, a first sign-in with no stored user gives false, so it is treated as the same
        // user.
        return existingUser != null && newUser != null && (!Equals(existingUser.Id, newUser.Id) || !Equals(existingUser.Agency, newUser.Agency));
    }

    #endregion Authentication

    #region Logout

    public async Task<LogoutResult> LogoutAsync(BrowserType browserType, CancellationToken cancellationToken)
    {
        // The finally block always clears local state, even when online sign-out fails; the result
        // chosen in catch is still returned after that cleanup.
        try
        {
            await OnlineLogoutAsync(browserType, cancellationToken);
            return LogoutResult.Success;
        }
        catch (Exception e)
        {
            LogoutResult logoutResult = LogoutResult.Failure(e);

            // Failure(e) classifies the exception: unexpected errors are logged as errors, comms
            // problems only as information.
            if (logoutResult.IsUnexpectedError)
            {
                logger.LogError(e, "Unknown error while signing out online");
            }
            else
            {
                logger.LogInformation(e, "Comms error while signing out");
            }

            return logoutResult;
        }
        finally
        {
            await LocalLogoutOnlyAsync();
        }
    }

    private async Task OnlineLogoutAsync(BrowserType browserType, CancellationToken cancellationToken)
    {
        await oidcClientService.LogoutAsync(browserType, cancellationToken);
    }

    public async Task LocalLogoutOnlyAsync()
    {
        // Unlike ShutdownAsync, this also clears the stored latest user info.
        ActiveUserInfo = null;
        NextUserUserInfo = null;
        await latestUserInfoService.ClearAsync();
    }

    /// <summary>
    /// Drops both sessions but keeps the stored user info, so User stays available afterwards.
    /// </summary>
    public Task ShutdownAsync()
    {
        ActiveUserInfo = null;
        NextUserUserInfo = null;
        return Task.CompletedTask;
    }

    #endregion Logout

    #region Session state

    public async Task<IUserTokens?> GetTokens(CancellationToken cancellationToken)
    {
        // The slot is read once into a local so a concurrent sign-out cannot null it between the
        // check and the call.
        ISessionUserInfo? userInfo = ActiveUserInfo;
        return userInfo == null ? null : await userInfo.GetTokensAsync(cancellationToken);
    }

    public async Task InvalidateTokensAsync(CancellationToken cancellationToken)
    {
        ISessionUserInfo? userInfo = ActiveUserInfo;
        if (userInfo != null)
        {
            await userInfo.InvalidateTokensAsync(cancellationToken);
        }
    }

    public async Task LoadIdentityAsync()
    {
        // Requires an active session; it throws if none has been created by a sign-in.
        await ActiveUserInfo!.OnSessionStartedAsync();
    }

    public async Task UnloadIdentityAsync()
    {
        ISessionUserInfo? userInfo;
        // The staged session replaces the active one in a single locked step; with nothing staged
        // the active slot becomes null. Activation runs outside the lock because it is awaited.
        lock (_lock)
        {
            userInfo = NextUserUserInfo;
            ActiveUserInfo = userInfo;
            NextUserUserInfo = null;
        }

        if (userInfo != null)
        {
            await userInfo.ActivateAsync();
        }
    }

    #endregion Session state
}
