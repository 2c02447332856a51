/*
 * Coordinates online sign-in through the OIDC client service, offline sign-in through the PIN
 * service, and sign-out, and holds the session user info objects that supply tokens. The active
 * user info serves tokens to callers. When an online login returns a different user or agency
 * while one is active, the new user info is parked as the next one and takes over only in
 * UnloadIdentityAsync. User and LastOnlineAuthTime come from the latest user info service, so they
 * can name a remembered user before any user info is active. Local sign-out drops both user infos
 * and clears the remembered user.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.Pin;
using Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Login.Internal.Authentication;

public class AuthenticationService : IAuthenticationService, IIdentitySource, IUserTokensSource, ISessionAware
{
    private readonly ILogger _logger;
    private readonly ILatestUserInfoService _latestUserInfoService;
    private readonly ICommsStatusManager _commsStatusManager;
    private readonly IPinAuthenticationService _pinAuthenticationService;
    private readonly IOidcClientService _oidcClientService;
    private readonly IFactory<ISessionUserInfo> _sessionIdentityStateFactory;
    /// <summary>
    /// Guards the active and next user info references; UnloadIdentityAsync also takes it to swap
    /// them as one step.
    /// </summary>
    private readonly object _lock = new object();

    private ISessionUserInfo? _activeUserInfo;
    private ISessionUserInfo? _nextUserInfo;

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

    private ISessionUserInfo? NextUserInfo
    {
        get
        {
            lock (_lock)
            {
                return _nextUserInfo;
            }
        }
        set
        {
            lock (_lock)
            {
                _nextUserInfo = value;
            }
        }
    }

    public IUser? User => _latestUserInfoService.User;

    public DateTimeOffset LastOnlineAuthTime => _latestUserInfoService.LastOnlineAuthTime;

    public AuthenticationService(
        ILogger<AuthenticationService> logger,
        ILatestUserInfoService latestUserInfoService,
        ICommsStatusManager commsStatusManager,
        IPinAuthenticationService pinAuthenticationService,
        IOidcClientService oidcClientService,
        IFactory<ISessionUserInfo> sessionIdentityStateFactory)
    {
        _logger = logger;
        _latestUserInfoService = latestUserInfoService;
        _commsStatusManager = commsStatusManager;
        _pinAuthenticationService = pinAuthenticationService;
        _oidcClientService = oidcClientService;
        _sessionIdentityStateFactory = sessionIdentityStateFactory;
    }

    public async Task<AuthenticationResult> AuthenticateOnlineAsync(OnlineAuthenticateType authenticateType,
        BrowserType browserType,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation(
            "Authenticating online type={authenticateType}, browser={browserType}",
            authenticateType, browserType);

        // Only Reauthenticate passes forceAuthentication as false, which also sends the current
        // identity token as a hint; every other type forces a full sign-in.
        bool forceAuthentication = authenticateType != OnlineAuthenticateType.Reauthenticate;
        AuthenticationResult authResult =
            await OidcAuthenticateAsync(browserType, forceAuthentication, cancellationToken);
        // PIN bookkeeping runs only after a successful login of the same user. When the user or
        // agency changed, the failed attempts and the PIN are left untouched.
        if (authResult.Success && !authResult.UserUpdated)
        {
            if (authenticateType is OnlineAuthenticateType.Authenticate or OnlineAuthenticateType.ForgottenPin)
            {
                // Reset lock count so we don't soft lock unless the online authentication failed.
                await _pinAuthenticationService.ResetFailedPinAttemptsAsync(User?.Id);
            }

            if (authenticateType == OnlineAuthenticateType.ForgottenPin)
            {
                _logger.LogInformation("Resetting PIN");
                // For a forgotten PIN, the stored PIN is reset only after the online login has
                // succeeded.
                await _pinAuthenticationService.ResetPinAsync(User?.Id);
            }
        }

        return authResult;
    }

    public async Task<bool> IsOfflineAuthenticationAvailableAsync()
    {
        // Offline sign-in needs a remembered user; with none, the PIN service is not asked and
        // false is returned.
        return User != null && await _pinAuthenticationService.IsAuthenticationAvailableAsync(User.Id);
    }

    public Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync()
    {
        // User may be null here, and a null id is passed straight on to the PIN service.
        return _pinAuthenticationService.GetAuthenticationLockInfoAsync(User?.Id);
    }

    public async Task<AuthenticationResult> AuthenticateOfflineAsync(string pin)
    {
        _logger.LogInformation("Authenticating offline");

        // NOTE: This assumes that this method is only called if the user has a valid user id from online logging.
        AuthenticationResult result = await _pinAuthenticationService.AuthenticateAsync(User!.Id, pin);
        if (result.Success)
        {
            // Update user info with details saved at time of last online log in.
            // NOTE: Doing this here so we can tell UserUpdated false (if online token of same user). This allows some
            //       activities like PIN/mapping recentering to proceed.
            await UpdateUserInfoFromOfflineLoginAsync();
        }

        return result;
    }

    /// <summary>
    /// Signs in offline without checking a PIN: it activates a user info if none is active, resets
    /// the failed attempt count, and reports success for the same user. It needs a remembered user,
    /// because User is dereferenced.
    /// </summary>
    public async Task<AuthenticationResult> AuthenticateOfflineWithPinBypassAsync()
    {
        await UpdateUserInfoFromOfflineLoginAsync();
        await _pinAuthenticationService.ResetFailedPinAttemptsAsync(User!.Id);
        return new AuthenticationResult()
        {
            Success = true,
            UserUpdated = false
        };
    }

    private async Task UpdateUserInfoFromOfflineLoginAsync()
    {
        // NOTE: This assumes that this method is only called if the user has a valid user id from online logging.
        if (ActiveUserInfo == null)
        {
            ISessionUserInfo userInfo = CreateNewUserInfo();
            ActiveUserInfo = userInfo;
            userInfo.InitializeFromPinLogin();
            await userInfo.ActivateAsync();
        }
    }

    private async Task<AuthenticationResult> OidcAuthenticateAsync(BrowserType browserType, bool forceAuthentication,
        CancellationToken cancellationToken)
    {
        var result = new AuthenticationResult();
        try
        {
            string? idTokenHint = forceAuthentication ? null : ActiveUserInfo?.CurrentIdentityToken;
            IOidcLoginResult oidcResult =
                await _oidcClientService.AuthenticateAsync(browserType, forceAuthentication, idTokenHint,
                    cancellationToken);
            if (oidcResult.IsCancelled)
            {
                result.Cancelled = true;
                return result;
            }

            // Comms errors map to LoginErrorType.CommsError with no message; any other error becomes
            // AuthenticationError and carries the provider's error text.
            if (oidcResult.IsError)
            {
                if (oidcResult.ErrorType == IOidcResult.ResultErrorType.CommsError)
                {
                    result.ErrorType = LoginErrorType.CommsError;
                    return result;
                }

                result.ErrorType = LoginErrorType.AuthenticationError;
                result.ErrorMessage = oidcResult.Error;
                return result;
            }

            IUser? existingUser = User;
            // A change is reported only when both users are known, so a first login with no
            // remembered user counts as not updated.
            bool userUpdated = UserUpdated(existingUser, oidcResult.User);
            result.UserUpdated = userUpdated;
            result.Success = true;
            result.AuthenticationTime = oidcResult.AuthenticationTime;

            await UpdateUserInfoFromSuccessfulOidcLogin(oidcResult, userUpdated, cancellationToken);
        }
        catch (Exception e)
        {
            // Exceptions from the client or from updating user info are not rethrown. They are
            // reported as an unexpected comms outcome and logged, and the result built so far is
            // returned.
            _commsStatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);

            _logger.LogEndOperationFailure(e, "Authentication failed");
        }

        return result;
    }

    private async Task UpdateUserInfoFromSuccessfulOidcLogin(IOidcLoginResult loginResult, bool userUpdated,
        CancellationToken cancellationToken)
    {
        // There are three cases. With no active user info, the new login becomes active at once.
        // With a different user, it waits as the next user info. With the same user, the active
        // one is updated in place.
        if (ActiveUserInfo == null)
        {
            ISessionUserInfo initialUserInfo = CreateNewUserInfo();
            ActiveUserInfo = initialUserInfo;
            initialUserInfo.InitializeFromOidcLogin(loginResult, cancellationToken);
            await initialUserInfo.ActivateAsync();
        }
        else if (userUpdated)
        {
            ISessionUserInfo nextSessionUserInfo = CreateNewUserInfo();
            // Stored as the next user info but not activated here; activation happens when
            // UnloadIdentityAsync promotes it.
            NextUserInfo = nextSessionUserInfo;

            nextSessionUserInfo.InitializeFromOidcLogin(loginResult, cancellationToken);
        }
        else
        {
            await ActiveUserInfo.UpdateFromOidcLoginAsync(loginResult, cancellationToken);
        }
    }

    private ISessionUserInfo CreateNewUserInfo()
    {
        return _sessionIdentityStateFactory.Create();
    }

    private bool UserUpdated(IUser? existingUser, IUser? newUser)
    {
        // For example, the same Id with a different Agency counts as a change, while either user
        // being null never does.
        return existingUser != null && newUser != null &&
               (!Equals(existingUser.Id, newUser.Id) || !Equals(existingUser.Agency, newUser.Agency));
    }

    public async Task<LogoutResult> LogoutAsync(BrowserType browserType, CancellationToken cancellationToken)
    {
        try
        {
            // The finally block always runs a local sign-out, whether the online step succeeds,
            // throws or is cancelled.
            await OnlineLogoutAsync(browserType, cancellationToken);
            return LogoutResult.Success;
        }
        catch (Exception e)
        {
            LogoutResult logoutResult = LogoutResult.Failure(e);
            // LogoutResult decides whether the exception was unexpected; other failures are logged
            // only as information.
            if (logoutResult.IsUnexpectedError)
            {
                _logger.LogError(e, "Unknown error while signing out online");
            }
            else
            {
                _logger.LogInformation(e, "Comms error while signing out");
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
        await _oidcClientService.LogoutAsync(browserType, cancellationToken);
    }

    public async Task LocalLogoutOnlyAsync()
    {
        // Clears both user infos, the remembered user and the saved session info, without calling
        // the identity provider.
        ActiveUserInfo = null;
        NextUserInfo = null;
        await _latestUserInfoService.ClearAsync();
    }


    public Task ShutdownAsync()
    {
        // Drops the user infos but, unlike LocalLogoutOnlyAsync, keeps the remembered user and
        // saved session info.
        ActiveUserInfo = null;
        NextUserInfo = null;
        return Task.CompletedTask;
    }

    public async Task<IUserTokens?> GetTokens(CancellationToken cancellationToken)
    {
        // The reference is read once, so a concurrent swap cannot make it null between the check
        // and the call.
        ISessionUserInfo? userInfo = ActiveUserInfo;
        return userInfo != null ? await userInfo.GetTokensAsync(cancellationToken) : null;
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
        // Requires an active user info; if none exists, the null-forgiving dereference throws.
        await ActiveUserInfo!.OnSessionStartedAsync();
    }

    public async Task UnloadIdentityAsync()
    {
        ISessionUserInfo? nextUserInfo;
        // Promotes the next user info to active and clears the next slot in one locked step. When
        // there is no next user info, the active one becomes null.
        lock (_lock)
        {
            nextUserInfo = NextUserInfo;
            ActiveUserInfo = nextUserInfo;
            NextUserInfo = null;
        }

        if (nextUserInfo != null)
        {
            // Only a promoted next user info is activated here.
            await nextUserInfo.ActivateAsync();
        }
    }
}
