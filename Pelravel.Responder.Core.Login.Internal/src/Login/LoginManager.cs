/*
 * Coordinates sign-in by passing every login, unlock, re-authentication, agency change and logout
 * through a queue that cancels the previous request, and by driving a single LoginState value
 * whose every change is raised to listeners. Each entry point supplies an authentication step and
 * a way to pick the operation. The shared pipeline picks the operation from the state at run time
 * and lets the step claim its state. It then starts, ends or refreshes a session through the
 * session manager. Failures roll the state back to where the operation began or to a local logout.
 * A permission refusal with agencies on offer sets the agency, signs out locally and retries once
 * online.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Device;
using Pelravel.Responder.Core.GatewayClients.Generated.Agency;
using Pelravel.Responder.Core.Login.Internal.Authentication;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.Logging;
using Pelravel.Responder.Core.Login.Internal.Logout;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Login.Internal.Login;

public class LoginManager : ILoginManager
{
    private readonly IAuthenticationService _authenticationService;
    private readonly ILoginSessionManager _sessionManager;
    private readonly ILogger<LoginManager> _logger;
    private readonly IUiDispatchService _uiDispatchService;
    private readonly ILoginQueuer _loginQueuer;
    private readonly IUpdateService _updateService;
    private readonly IGlobalPreferencesService _globalPreferencesService;
    private readonly IFactory<IAgencyClient> _agencyClientFactory;
    private readonly IAvailableAgenciesService _availableAgencies;
    
    /// <summary>
    /// Applied to each queued login through CancelAfter on the token source the queuer supplies, so
    /// the token of every attempt is cancelled this long after that callback runs; authentication
    /// and the session work that follows share that token.
    /// </summary>
    private readonly TimeSpan _authenticationTimeout;
    /// <summary>
    /// Armed the same way for queued logouts, whose token is passed on to the logout service.
    /// </summary>
    private readonly TimeSpan _logoutTimeout;
    

    /// <summary>
    /// Only UpdateState writes this field, so every change is logged and raised through
    /// StateChanged; the rest of the class reads it through State when choosing or guarding an
    /// operation.
    /// </summary>
    private LoginState _state;
    
    private readonly ILogoutService _logoutService;

    public event EventHandler<LoginStateEventArgs>? StateChanged;

    public LoginManager(
        IAuthenticationService authenticationService,
        ILoginSessionManager sessionManager,
        ILogger<LoginManager> logger,
        IUiDispatchService uiDispatchService,
        ILoginQueuer loginQueuer, 
        IUpdateService updateService,
        IOptions<LoginSettings> loginSettings,
        IGlobalPreferencesService globalPreferencesService,
        IFactory<IAgencyClient> agencyClientFactory,
        IAvailableAgenciesService availableAgencies, 
        ILogoutService logoutService)
    {
        _authenticationService = authenticationService;
        _sessionManager = sessionManager;
        _logger = logger;
        _uiDispatchService = uiDispatchService;
        _loginQueuer = loginQueuer;
        _updateService = updateService;
        _globalPreferencesService = globalPreferencesService;
        _agencyClientFactory = agencyClientFactory;
        _availableAgencies = availableAgencies; 
        _logoutService = logoutService;
        
        // Both timeouts are copied once at construction, so later changes to the options value do
        // not affect this instance.
        _authenticationTimeout = loginSettings.Value.LoginTimeout;
        _logoutTimeout = loginSettings.Value.LogoutTimeout;

        // The handlers stay attached for the life of the instance; the lock handler moves itself
        // to the UI before it touches the state.
        _sessionManager.SessionLocked += OnSessionLocked;
        _updateService.IsUpdatingChanged += OnIsUpdatingChanged;
    }

    public LoginState State => _state;
    /// <summary>
    /// Set only when a forced local logout throws, together with the RestartRequired state; nothing in this
    /// class clears it again.
    /// </summary>
    public bool RestartRequired { get; private set; }

    private void UpdateState(LoginState newState)
    {
        UpdateState(newState, null);
    }
    
    private void UpdateState(LoginState newState, AgencySwitchInfo? agencySwitchInfo)
    {
        // Repeating the current state is a no-op with no log line and no event, and any new
        // AgencySwitchInfo is dropped; for example ChangingAgency to ChangingAgency during the
        // agency retry raises nothing.
        if (!Equals(_state, newState))
        {
            _logger.LogInformation("LoginManager State changed: {PreviousLoginState} -> {LoginState}", _state, newState);
            _state = newState;
            var args = new LoginStateEventArgs
            {
                State = newState,
                AgencySwitchInfo = agencySwitchInfo
            };
            // Listeners run synchronously before UpdateState returns, on the caller's thread, and
            // already see the new value through State.
            OnStateChanged(args);
        }
    }

    /// <summary>
    /// An event handler must return void, so every exception is caught here; one escaping an async
    /// void method would be rethrown on the synchronization context instead of reaching the raiser.
    /// </summary>
    private async void OnSessionLocked(object? sender, EventArgs e)
    {
        try
        {
            await _uiDispatchService.SwitchToUiAsync();
            await LockOrLogoutAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error handling inactivity");
        }
    }

    private async Task LockOrLogoutAsync()
    {
        // With offline authentication available only the state moves to Locked and the session is
        // kept for a PIN unlock; otherwise the session is cleared by a local logout.
        if (await IsLoginOfflineAvailableAsync())
        {
            UpdateState(LoginState.Locked);
        }
        else
        {
            await TryResetToLoggedOutAsync();
        }
    }

    private Task<bool> IsLoginOfflineAvailableAsync()
    {
        return _authenticationService.IsOfflineAuthenticationAvailableAsync();
    }

    /// <summary>
    /// Uses the LogIn rule of ResetStateToStartStateAsync, so the result is LoggedOutPinAvailable when
    /// offline authentication is available and LoggedOutPinUnavailable otherwise, without going through the queue
    /// or touching the session.
    /// </summary>
    public async Task<LoginState> SetLoggedOutStateAsync()
    {
        await ResetStateToStartStateAsync(LoginOperation.LogIn);
        return State;
    }
        

    public Task<AuthenticationLockInfo?> GetAuthenticationLockInfoAsync()
    {
        return _authenticationService.GetAuthenticationLockInfoAsync();
    }

    public async Task<LoginResult> LoginOfflineAsync(string pin)
    {
        // The queued pipeline, and every UpdateState it makes, is entered from the UI thread.
        await _uiDispatchService.SwitchToUiAsync();
        // Offline sign-in passes false for permissions and is not run through the agency retry, so
        // a ChangeAgencyRetryableFailure result reaches the caller unchanged.
        return await AuthenticateAndLoginAsync(
            (operation, token) => StartOfflineLoginAsync(operation, pin, token), 
            () => GetLoginOperationForStartState(State),
            false);
    }
    
    /// <summary>
    /// Checks a PIN outside the queue and without claiming a state; only a PinLocked outcome
    /// changes anything, forcing a local logout, and the result carries just the error type and
    /// lock information.
    /// </summary>
    public async Task<LoginResult> AuthenticatePinAsync(string pin)
    {
        await _uiDispatchService.SwitchToUiAsync();
        var result = await _authenticationService.AuthenticateOfflineAsync(pin);
        if (result.ErrorType == LoginErrorType.TooManyPinAttempts)
        {
            await ResetToLoggedOutAsync();
        }
        return new LoginResult(result.ErrorType, null, result.LockInfo, null, null);
    }
    
    /// <summary>
    /// Same path as the PIN login, but the step calls the bypass authentication and needs no PIN.
    /// </summary>
    public async Task<LoginResult> LoginOfflineHelloAsync()
    {
        await _uiDispatchService.SwitchToUiAsync();
        return await AuthenticateAndLoginAsync(
            (operation, token) => StartOfflineWithPinLoginAsync(operation, token),
            () => GetLoginOperationForStartState(State),
            false);
    }

    public Task<LoginResult> LoginOnlineAsync(BrowserType browserType)
    {
       return LoginOnlineAsync(browserType, false);
    }
    
    /// <summary>
    /// Identical to an ordinary online login; the pipeline reads State when it runs, so LoggedIn
    /// yields the ReAuthenticate operation and Locked yields Unlock.
    /// </summary>
    public Task<LoginResult> ReAuthenticateAsync(BrowserType browserType)
    {
        return LoginOnlineAsync(browserType);
    }
    
    public Task<LoginResult> ForgottenPinLoginAsync(BrowserType browserType)
    {
        // The flag matters only when the operation turns out to be LogIn or Unlock;
        // re-authentication and the agency operations ignore it.
        return LoginOnlineAsync(browserType, true);
    }
    
    private async Task<LoginResult> LoginOnlineAsync(BrowserType browserType, bool forgottenPin)
    {
        // Unspecified means reuse the stored choice; an explicit browser is stored, and the agency
        // change and retry paths later read that stored value.
        if (browserType == BrowserType.Unspecified)
        {
            browserType = _globalPreferencesService.LoginBrowserType;
        }
        else
        {
            // Set the default to the last used in case we are gateway updated
            _globalPreferencesService.LoginBrowserType = browserType;
        }

        await _uiDispatchService.SwitchToUiAsync();
        var result = await AuthenticateAndLoginAsync(
            (operation, token) => StartOnlineLoginAsync(operation, browserType, forgottenPin, token),
            () => GetLoginOperationForStartState(State),
            true);
        // A ChangeAgencyRetryableFailure result triggers one further attempt.
        return await RetryLoginIfRetryableFailure(result);
    }

    private async Task<AuthenticationResult> StartOnlineLoginAsync(LoginOperation operation, BrowserType browserType,
        bool forgottenPin, CancellationToken token)
    {
        // Every agency operation re-authenticates; the forgotten PIN flag is read only in the
        // default arm, which covers LogIn, Unlock and any other operation.
        var authenticateType = operation switch
        {
            LoginOperation.ReAuthenticate => OnlineAuthenticateType.Reauthenticate,
            LoginOperation.ChangingAgency => OnlineAuthenticateType.Reauthenticate,
            LoginOperation.RetryLogInChangingAgency => OnlineAuthenticateType.Reauthenticate,
            _ => forgottenPin ? OnlineAuthenticateType.ForgottenPin : OnlineAuthenticateType.Authenticate,
        };
        
        var authResult = await _authenticationService.AuthenticateOnlineAsync(authenticateType, browserType, token);
        // Unlike the offline steps, the state is claimed only after the browser step returns. If
        // the state moved meanwhile so the operation no longer applies, the success becomes a
        // cancellation, which the pipeline returns without a reset. A cancelled browser step skips
        // the claim.
        if (!authResult.Cancelled && !TryStartOperation(operation))
        {
            authResult.Success = false;
            authResult.Cancelled = true;
        }
        return authResult;
    }
    
    private async Task<AuthenticationResult> StartOfflineWithPinLoginAsync(LoginOperation operation,
        CancellationToken token)
    {
        AuthenticationResult result;
        // The state is claimed before authenticating, so LoggingIn or Unlocking is shown during
        // the check; a refused claim returns a cancelled result without calling the authentication
        // service.
        if (TryStartOperation(operation))
        {
            result = await _authenticationService.AuthenticateOfflineWithPinBypassAsync();
        }
        else
        {
            result = new AuthenticationResult { Success = false, Cancelled = true };
        }
        return result;
    }
    
    private async Task<AuthenticationResult> StartOfflineLoginAsync(LoginOperation operation, string pin,
        CancellationToken token)
    {
        AuthenticationResult result;
        if (TryStartOperation(operation))
        {
            result = await _authenticationService.AuthenticateOfflineAsync(pin);
        }
        else
        {
            result = new AuthenticationResult { Success = false, Cancelled = true };
        }
        return result;
    }

    /// <summary>
    /// Called when the queued work starts, not when it is requested, so a change made by an earlier
    /// queued item decides the operation; any state other than LoggedIn and Locked, ChangingAgency
    /// included, maps to LogIn.
    /// </summary>
    private LoginOperation GetLoginOperationForStartState(LoginState initialState)
    {
        return initialState switch
        {
            LoginState.LoggedIn => LoginOperation.ReAuthenticate,
            LoginState.Locked => LoginOperation.Unlock,
            _ => LoginOperation.LogIn
        };
    }

    private bool TryStartOperation(LoginOperation operation)
    {
        // Each operation may start only from its matching state; LogIn, and any operation not
        // listed, needs a state for which IsLoggedOut holds.
        var canStart = operation switch
        {
            LoginOperation.Unlock => State == LoginState.Locked,
            LoginOperation.ReAuthenticate => State == LoginState.LoggedIn,
            LoginOperation.ChangingAgency => State == LoginState.ChangingAgency,
            LoginOperation.RetryLogInChangingAgency => State == LoginState.ChangingAgency,
            _ => State.IsLoggedOut()
        };

        if (canStart)
        {
            // ChangingAgency moves to LoggingIn, while RetryLogInChangingAgency keeps
            // ChangingAgency, which UpdateState treats as no change.
            var newState = operation switch
            {
                LoginOperation.Unlock => LoginState.Unlocking,
                LoginOperation.ReAuthenticate => LoginState.Reauthenticating,
                LoginOperation.RetryLogInChangingAgency => LoginState.ChangingAgency,
                _ => LoginState.LoggingIn
            };
            UpdateState(newState);
        }

        return canStart;
    }
        
    private async Task<LoginResult> AuthenticateAndLoginAsync(
        Func<LoginOperation, CancellationToken, Task<AuthenticationResult>> authenticateAndStartLogin,
        Func<LoginOperation> getLoginOperation,
        bool requestPermissions
        )
    {
        try
        {
            // The attempt is queued as a token-taking function, and the second argument arms the
            // login timeout on the token source for that attempt.
            return await _loginQueuer.CancelPreviousAndQueueAsync(token =>
                AuthenticateAndLoginAsync(
                        authenticateAndStartLogin,
                        getLoginOperation,
                        requestPermissions,
                        token
                    ),
                tokenSource => tokenSource.CancelAfter(_authenticationTimeout));
        }
        catch (OperationCanceledException)
        {
            // The inner overload catches every exception from the attempt itself, so a
            // cancellation seen here comes from the queuer; the state is left as it is.
            _logger.LogInformation("Login cancelled while waiting in queue");
            return LoginResult.CreateCancelled();
        }
    }
    
    private async Task<LoginResult> AuthenticateAndLoginAsync(
        Func<LoginOperation, CancellationToken, Task<AuthenticationResult>> authenticateAndStartLogin,
        Func<LoginOperation> getLoginOperation,
        bool requestPermissions,
        CancellationToken token)
    {
        // Evaluated inside the queued work, so it reflects the state after earlier items finished
        // or were cancelled; this one value then drives the claim, the logging scope and every
        // reset below.
        var operation = getLoginOperation();
        using (_logger.NewScope(s => s.Operation(operation))) 
        {
            try
            {
                _logger.LogStartOperation("Started log in");

                var authResult =
                    await authenticateAndStartLogin(operation, token);

                // Success means the step both authenticated and claimed its state, so session work
                // may follow.
                if (authResult.Success)
                {
                    return await CompleteLoginAfterSuccessfulAuthenticationAsync(authResult, operation,
                        requestPermissions, token);
                }

                // No reset is done for a cancellation, so the state stays where the step left it.
                if (authResult.Cancelled)
                {
                    _logger.LogEndOperationFailure("Authentication cancelled");
                    return LoginResult.CreateCancelled();
                }

                _logger.LogEndOperationFailure("Authentication failed");
                // A failed credential check rolls back to where the operation began; for example
                // an Unlock with a wrong PIN returns to Locked while offline authentication is
                // still available, and to a local logout when it is not.
                await ResetStateToStartStateAsync(operation);
                return LoginResult.CreateAuthenticationError(authResult.ErrorType, authResult.ErrorMessage,
                    authResult.LockInfo);
            }
            catch (Exception ex)
            {
                // Anything else thrown in the attempt, including session start failures other than
                // the four mapped ones, forces a local logout; the result records whether that
                // reset succeeded.
                _logger.LogEndOperationFailure(ex, "Unexpected error logging in");
                var resetSuccessful = await TryResetToLoggedOutAsync();

                var errorType = operation == LoginOperation.Unlock
                    ? LoginErrorType.UnlockFailure
                    : LoginErrorType.LogInFailure;
                return LoginResult.CreateLoginWithError(errorType, resetSuccessful);
            }
        }
    }

    private async Task ResetStateToStartStateAsync(LoginOperation operation)
    {
        // Queried for every operation, although only LogIn and Unlock read it.
        var offlineAvailable = await IsLoginOfflineAvailableAsync();
        switch (operation)
        {
            case LoginOperation.ReAuthenticate:
                UpdateState(LoginState.LoggedIn);
                break;
            case LoginOperation.ChangingAgency:
            case LoginOperation.RetryLogInChangingAgency:
                await ResetToLoggedOutAsync();
                break;
            case LoginOperation.LogIn:
                UpdateState(offlineAvailable ? LoginState.LoggedOutPinAvailable : LoginState.LoggedOutPinUnavailable);
                break;
            // Unlock without offline authentication falls to the default arm and a full local
            // logout, as does any operation not listed, such as LogOut.
            case LoginOperation.Unlock when offlineAvailable:
                UpdateState(LoginState.Locked);
                break;
            default:
                await ResetToLoggedOutAsync();
                break;
        }
    }
    
    private async Task ResetStateToStartStateAndResetTokensAsync(LoginOperation operation)
    {
        // Runs with CancellationToken.None, so the login timeout cannot interrupt it; tokens are
        // invalidated before the state is rolled back.
        await _authenticationService.InvalidateTokensAsync(CancellationToken.None);
        await ResetStateToStartStateAsync(operation);
    }
    
    private async Task<bool> TryResetToLoggedOutAsync()
    {
        // A logout already in progress is left to finish and counted as success. A failing reset
        // passes through the finally of ResetToLoggedOutAsync first, so listeners see LoggingOut,
        // LoggedOutPinUnavailable and then RestartRequired.
        if (State != LoginState.LoggingOut)
        {
            try
            {
                await ResetToLoggedOutAsync();
            }
            catch (Exception ex)
            {
                _logger.LogCritical(ex, "Could not reset to logged out state");
                RestartRequired = true;
                UpdateState(LoginState.RestartRequired);
                return false;
            }
        }
        return true;
    }
    

    private async Task ResetToLoggedOutAsync()
    {
        try
        {
            UpdateState(LoginState.LoggingOut);
            await _logoutService.LogOutServicesLocalOnlyAsync();
        }
        finally
        {
            // Runs even when the local logout throws, so this method does not leave the state at
            // LoggingOut; the exception still propagates to the caller.
            UpdateState(LoginState.LoggedOutPinUnavailable);
        }
    }

    private async Task<LoginResult> CompleteLoginAfterSuccessfulAuthenticationAsync(
        AuthenticationResult authResult, 
        LoginOperation operation,
        bool requestPermissions,
        CancellationToken token)
    {
        // RetryLogInChangingAgency counts as new because ChangeAgencyFromPermissionFailureAsync
        // has already logged out locally before it set ChangingAgency.
        var isNewLogin = operation is LoginOperation.LogIn or LoginOperation.RetryLogInChangingAgency;
        
        // For an existing session a changed user means ending it and starting again; for example a
        // ReAuthenticate with UserUpdated true gives isNewLogin false, endExistingSessionFirst
        // true and startNewSession true, while without a user change the session is only
        // refreshed.
        var endExistingSessionFirst = !isNewLogin && authResult.UserUpdated;
        var startNewSession = isNewLogin || endExistingSessionFirst;
        // SwitchingUser makes the public LogoutAsync refuse until another state replaces it; a
        // ChangingAgency operation does not enter it.
        if (endExistingSessionFirst && operation != LoginOperation.ChangingAgency)
        {
            UpdateState(LoginState.SwitchingUser);
        }

        if (endExistingSessionFirst)
        {
            await _sessionManager.EndLoginSessionAsync();
        }
        
        try
        {
            if (startNewSession)
            {
                Exception? exception = null;
                try
                {
                    // UpdateState is handed over so the session manager can report its own
                    // intermediate states through the same event.
                    await _sessionManager.StartNewLoginSessionAsync(UpdateState, requestPermissions, token);
                }
                catch (DatabaseFormatException ex)
                {
                    exception = ex;
                }
                catch (ServerProvisioningException ex)
                {
                    exception = ex;
                }
                catch (PermissionCheckException ex)
                {
                    exception = ex;
                }
                catch (DeviceSetupException ex)
                {
                    exception = ex;
                }

                // Each of the four known failures ends in a full local logout and its own result;
                // a null exception matches no case, and execution continues to the cancellation
                // check.
                switch (exception)
                {
                    case DatabaseFormatException databaseFormatException:
                        _logger.LogEndOperationFailure(databaseFormatException, "Unexpected database format");
                        await ResetToLoggedOutAsync();
                        return LoginResult.CreateDatabaseFormatError(databaseFormatException);

                    case ServerProvisioningException serverProvisioningException:
                        _logger.LogEndOperationFailure(serverProvisioningException, "Unable to complete server provisioning");
                        await ResetToLoggedOutAsync();
                        return LoginResult.CreateServerProvisioningError(serverProvisioningException);
                    
                    case PermissionCheckException permissionCheckException:
                        _logger.LogEndOperationFailure(permissionCheckException, "Unable to check permissions for new session");
                        await ResetToLoggedOutAsync();
                        return LoginResult.CreateLoginWithError(LoginErrorType.PermissionCheckError);
                    
                    case DeviceSetupException deviceSetupException:
                        _logger.LogEndOperationFailure(deviceSetupException, "Device setup failed");
                        await ResetToLoggedOutAsync();
                        return LoginResult.CreateDeviceSetupError(deviceSetupException);
                }
            }
            else
            {
                try
                {
                    // Only the session is refreshed; a PermissionCheckException here invalidates
                    // tokens and returns to the starting state instead of logging out, so a
                    // ReAuthenticate lands back in LoggedIn while a ChangingAgency logs out.
                    await _sessionManager.RefreshLoginSessionAsync(UpdateState, requestPermissions, token);
                }
                catch (PermissionCheckException ex)
                {
                    _logger.LogEndOperationFailure(ex, "Unable to check permissions for existing session");
                    await ResetStateToStartStateAndResetTokensAsync(operation);
                    return LoginResult.CreateLoginWithError(LoginErrorType.PermissionCheckError);
                }
            }
        }
        catch (PermissionDeniedException ex)
        {
            // Covers both start and refresh; the refusal goes to the agency switch, and its
            // result, such as ChangeAgencyRetryableFailure, is returned unchanged through the
            // pipeline.
            _logger.LogEndOperationFailure(ex, "Not permitted to login");
            return await ChangeAgencyFromPermissionFailureAsync(ex, token);
        }
        
        // A token cancelled during session work, for example by the login timeout, rolls the state
        // back and reports a cancellation even though the session calls returned; a LogIn goes
        // back to LoggedOutPinAvailable or LoggedOutPinUnavailable.
        if (token.IsCancellationRequested)
        {
            _logger.LogEndOperationWarning("Login cancelled");
            await ResetStateToStartStateAsync(operation);
            return LoginResult.CreateCancelled();
        }
       
        UpdateState(LoginState.LoggedIn);
        _logger.LogEndOperationSuccess("Successfully logged in");
        return LoginResult.CreateSuccess();
    }

    public async Task<LogoutResult> LogoutAsync()
    {
        // SwitchingUser is set while a session is replaced for a different user, and a logout
        // during it is refused outright rather than queued.
        if (State != LoginState.SwitchingUser)
        {
            // Queuing a logout cancels the pending login, and its token is armed with the logout
            // timeout.
            return await _loginQueuer.CancelPreviousAndQueueAsync(LogoutAsync,
                tokenSource => tokenSource.CancelAfter(_logoutTimeout));
        }

        _logger.LogWarning("Not logging out - switching user");
        return LogoutResult.Failure(LogoutErrorType.SwitchingUser);
    }

    private async Task<LogoutResult> LogoutAsync(CancellationToken token)
    {
        // Already signed out returns success with no logging scope and no state change; every
        // other state, Locked and LoggedOutPinAvailable included, goes through the full service logout.
        if (State == LoginState.LoggedOutPinUnavailable)
        {
            _logger.LogInformation("Not logging out - already logged out");
            return LogoutResult.Success;
        }

        using var _ = _logger.NewScope(s => s.Operation(LoginOperation.LogOut));

        _logger.LogStartOperation("Started log out");

        try
        {
            UpdateState(LoginState.LoggingOut);
            // The stored browser type is the one the last explicit online login chose.
            var result = await _logoutService.LogOutServicesAsync(_globalPreferencesService.LoginBrowserType, token);
            // The property pattern is also false for a null result, so the warning branch reads
            // the error through a null-conditional.
            if (result is { Error: LogoutErrorType.None })
            {
                _logger.LogEndOperationSuccess("Successfully logged out");
            }
            else
            {
                _logger.LogEndOperationWarning("Successful local log out, online error: {onlineError}", result?.Error);
            }

            return result;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Unexpected exception while logging out");
            return LogoutResult.Failure(LogoutErrorType.Local);
        }
        finally
        {
            // Whatever the outcome, an exception or timeout included, the state ends at LoggedOutPinUnavailable.
            UpdateState(LoginState.LoggedOutPinUnavailable);
        }
    }

    public async Task ShutdownAsync()
    {
        _logger.LogInformation("Shutting down");
        // Only an active session is ended; nothing here moves the state on from LoggingOut
        // afterwards.
        if (State.IsLoggedIn())
        {
            UpdateState(LoginState.LoggingOut);
            await _sessionManager.EndLoginSessionAsync();
        }

        // Authentication shuts down in every state, after any session has ended.
        await _authenticationService.ShutdownAsync();
        _logger.LogInformation("Shut down");
    }

    public async Task<LoginResult> ChangeAgencyAsync(string agencyId)
    {
        LoginResult result;
        try
        {
            await _uiDispatchService.SwitchToUiAsync();
            // The agency lookup and the gateway call both sit inside the try, so a failure in
            // either returns AgencyChangeFailure.
            var agencySwitchInfo = new AgencySwitchInfo(_authenticationService.User, _availableAgencies[agencyId]);
            UpdateState(LoginState.ChangingAgency, agencySwitchInfo);
            var agencyClient = _agencyClientFactory.Create();
            await agencyClient.SetCurrentAgencyAsync(agencyId);
        }
        catch (Exception ex)
        {
            // Restores LoggedIn whatever the state was when the change began.
            UpdateState(LoginState.LoggedIn);
            _logger.LogError(ex, "Caught exception trying to change agency");
            return new LoginResult(LoginErrorType.AgencyChangeFailure,
                "Failed to change agency", null, null, null);
        }
     
        // Runs outside the try with a fixed ChangingAgency operation, which can start only from
        // the ChangingAgency state set above and re-authenticates in the stored browser; if the
        // state has moved on before the queued work runs, the claim fails and a cancellation is
        // returned.
        result = await AuthenticateAndLoginAsync(
            (operation, token) =>
                StartOnlineLoginAsync(operation, _globalPreferencesService.LoginBrowserType, false, token),
            () => LoginOperation.ChangingAgency,
            true);
        return await RetryLoginIfRetryableFailure(result);
    }

    public async Task<LoginResult> ChangeAgencyFromPermissionFailureAsync(PermissionDeniedException ex, CancellationToken token)
    {
        try
        {
            // The null-conditional count sends a null list to the else branch, like an empty one;
            // only the first listed agency is tried.
            if (ex.AvailableAgencies?.Count > 0)
            {
                // A login request was refused because the token has a different agency set and the user has permitted access
                // rewire the token to the agency selected by the user and try authenticate again.
                var agency = ex.AvailableAgencies.First();
                    
                // Read before the local logout below, so the switch info names the user who was
                // refused.
                var user = _authenticationService.User;

                // Set the agency on the token
                var agencyClient = _agencyClientFactory.Create();

                await agencyClient.SetCurrentAgencyAsync(agency.Id, token);
                    
                // Need to reset to logged out to clear the agency on the token, successful login will update the state
                await ResetToLoggedOutAsync();

                // Set after the logout so the retry finds ChangingAgency, the only state
                // RetryLogInChangingAgency can start from, and treats it as a new login.
                UpdateState(LoginState.ChangingAgency, new AgencySwitchInfo(user, agency));

                // RetryLoginIfRetryableFailure looks for this result; where an entry point does
                // not call it, the result reaches the caller with the state left at
                // ChangingAgency.
                return new LoginResult(LoginErrorType.ChangeAgencyRetryableFailure,
                    "Failed to login but retry available", null, null, null);
            }
            else
            {
                // No agency to switch to, so the session is logged out locally and the server's
                // reason is mapped to a login error.
                var resetSuccessful = await TryResetToLoggedOutAsync();
                return CreateNotPermittedError(ex, resetSuccessful);

            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Caught exception trying to change agency");
            // Any failure while switching, setting the agency included, logs out locally and
            // reports NotPermitted.
            var resetSuccessful = await TryResetToLoggedOutAsync();
            return LoginResult.CreateLoginWithError(LoginErrorType.NotPermitted, resetSuccessful);
        }
    }

    private static LoginResult CreateNotPermittedError(PermissionDeniedException ex, bool resetSuccessful)
    {
        // Codes without their own mapping fall back to NotPermitted.
        var errorType = ex.ErrorCode switch
        {
            PermissionErrorCode.InvalidNetwork => LoginErrorType.InvalidNetwork,
            PermissionErrorCode.InvalidAgency => LoginErrorType.InvalidAgency,
            PermissionErrorCode.InvalidAccount => LoginErrorType.InvalidAccount,
            PermissionErrorCode.InvalidSoftwareVersion => LoginErrorType.InvalidSoftwareVersion,
            _ => LoginErrorType.NotPermitted
        };
        
        return LoginResult.CreateLoginWithError(errorType, resetSuccessful);
    }
    
    private async Task<LoginResult> RetryLoginIfRetryableFailure(LoginResult result)
    {
        // If we failed to authenticate and retry is available, then try again, this time without expecting a user change
        if (result.Error == LoginErrorType.ChangeAgencyRetryableFailure)
        {
            // Called directly rather than recursively, so a retry that again returns
            // ChangeAgencyRetryableFailure is handed back without a third attempt.
            result = await AuthenticateAndLoginAsync(
                (operation, token) =>
                    StartOnlineLoginAsync(operation, _globalPreferencesService.LoginBrowserType, false, token),
                () => LoginOperation.RetryLogInChangingAgency,
                true);
        }
        
        return result;
    }
    
    private void OnIsUpdatingChanged(object? sender, bool isUpdating)
    {
        // Reads the service property rather than the event argument; a false value changes nothing
        // here, so the state leaves Updating only through a later transition.
        if (_updateService.IsUpdating)
        {
            UpdateState(LoginState.Updating);
        }
    }

    private void OnStateChanged(LoginStateEventArgs args)
    {
        StateChanged?.Invoke(this, args);
    }
}
