/*
 * Runs the login state machine. It authenticates the user online or offline, starts or refreshes a
 * login session, and publishes each change of LoginState through StateChanged. Login and logout
 * requests go through the login queuer, which cancels the previous request and hands the new one a
 * token that is cancelled after the configured timeout. Authentication callbacks call
 * TryStartOperation to check the current state and move into an in-progress state. After success
 * the session manager starts or refreshes the session, and failures go through the reset helpers
 * back to a start state or to logged out. Session-lock and update events also change state, and a
 * permission denial can switch agency and retry the login.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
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
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Agency;

namespace Pelravel.Responder.Core.Login.Internal.Login
{
    /// <summary>
    /// _state is assigned only inside UpdateState, so every transition is logged and raised to
    /// listeners from one place, and only when the value actually differs.
    /// </summary>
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
        /// Read once from LoginSettings. The authentication timeout bounds each queued login
        /// attempt and the logout timeout bounds each queued logout, through CancelAfter on the
        /// queuer's token source.
        /// </summary>
        private readonly TimeSpan _authenticationTimeout;
        private readonly TimeSpan _logoutTimeout;

        /// <summary>
        /// Holds the default value of LoginState until the first UpdateState call.
        /// </summary>
        private LoginState _state;

        private readonly ILogoutService _logoutService;

        public event EventHandler<LoginStateEventArgs> StateChanged;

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
            ILogoutService logoutService
            )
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

            _authenticationTimeout = loginSettings.Value.LoginTimeout;
            _logoutTimeout = loginSettings.Value.LogoutTimeout;

            // Subscribed here so that an inactivity lock from the session manager and a change in
            // update status can move the login state at any time, outside the queued operations.
            _sessionManager.SessionLocked += OnSessionLocked;
            _updateService.IsUpdatingChanged += OnIsUpdatingChanged;
        }

        public LoginState State => _state;

        private void UpdateState(LoginState newState)
        {
            UpdateState(newState, null);
        }

        /// <summary>
        /// Setting the same state again raises nothing, so agency switch info passed with an
        /// unchanged state is dropped. For example, calling this with ChangingAgency while already
        /// in ChangingAgency produces no log line and no event.
        /// </summary>
        private void UpdateState(LoginState newState, AgencySwitchInfo agencySwitchInfo)
        {
            if (_state != newState)
            {
                _logger.LogInformation("LoginManager State changed: {PreviousLoginState} -> {LoginState}", _state, newState);
                _state = newState;

                var args = new LoginStateEventArgs
                {
                    State = newState,
                    AgencySwitchInfo = agencySwitchInfo
                };
                OnStateChanged(args);
            }
        }

        /// <summary>
        /// This is an async void event handler, so no caller can observe its exceptions. An
        /// exception escaping it would be raised on the synchronization context; catching
        /// everything here keeps a failed lock or logout from escaping.
        /// </summary>
        private async void OnSessionLocked(object sender, EventArgs e)
        {
            try
            {
                // Switches to the UI first so that the following state change and its StateChanged
                // event happen after the switch.
                await _uiDispatchService.SwitchToUiAsync();
                await LockOrLogoutAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error handling inactivity");
            }
        }

        /// <summary>
        /// If offline authentication is possible, the session is only locked so the user can unlock
        /// locally. Otherwise a full local logout runs.
        /// </summary>
        private async Task LockOrLogoutAsync()
        {
            if (await IsLoginOfflineAvailableAsync())
            {
                // Lock
                UpdateState(LoginState.Locked);
            }
            else
            {
                // Log out
                await ResetToLoggedOutAsync();
            }
        }

        private Task<bool> IsLoginOfflineAvailableAsync()
        {
            return _authenticationService.IsOfflineAuthenticationAvailableAsync();
        }

        /// <summary>
        /// Resets as if a LogIn attempt had ended. The state becomes LoggedOutOfflineAvailable or
        /// LoggedOut, depending on offline availability, and the resulting state is returned.
        /// </summary>
        public async Task<LoginState> SetLoggedOutStateAsync()
        {
            await ResetStateToStartStateAsync(Logging.LoginOperation.LogIn);
            return State;
        }

        public Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync()
        {
            return _authenticationService.GetAuthenticationLockInfoAsync();
        }

        /// <summary>
        /// The operation is chosen by the lambda, which runs inside the queued work, so it reflects
        /// the state at that moment. For example, a Locked state gives Unlock, which moves to
        /// LoggingInOffline. Offline logins do not request permissions.
        /// </summary>
        public async Task<LoginResult> LoginOfflineAsync(string pin)
        {
            await _uiDispatchService.SwitchToUiAsync();

            return await AuthenticateAndLoginAsync(
                (operation, token) => StartOfflineLoginAsync(operation, pin, token),
                () => GetLoginOperationForStartState(State), requestPermissions: false);
        }
        /// <summary>
        /// Same flow as the PIN login, but it authenticates through the PIN-bypass call instead of
        /// checking a PIN.
        /// </summary>
        public async Task<LoginResult> LoginOfflineHelloAsync()
        {
            await _uiDispatchService.SwitchToUiAsync();

            return await AuthenticateAndLoginAsync(
                (operation, token) => StartOfflineWithPinLoginAsync(operation, token),
                () => GetLoginOperationForStartState(State), requestPermissions: false);
        }

        public Task<LoginResult> LoginOnlineAsync(BrowserType browserType)
        {
            return LoginOnlineAsync(browserType, forgottenPin: false);
        }

        /// <summary>
        /// There is no separate reauthentication path. When the state is LoggedIn,
        /// GetLoginOperationForStartState turns this into a ReAuthenticate operation.
        /// </summary>
        public Task<LoginResult> ReAuthenticateAsync(BrowserType browserType)
        {
            return LoginOnlineAsync(browserType);
        }

        public Task<LoginResult> ForgottenPinLoginAsync(BrowserType browserType)
        {
            return LoginOnlineAsync(browserType, forgottenPin: true);
        }

        /// <summary>
        /// SystemBrowser means "use the stored preference", and any other choice is saved as the
        /// new preference. Passing a specific browser once therefore makes later SystemBrowser
        /// calls use that browser.
        /// </summary>
        private async Task<LoginResult> LoginOnlineAsync(BrowserType browserType, bool forgottenPin)
        {
            if (browserType == BrowserType.SystemBrowser)
            {
                browserType = _globalPreferencesService.LoginBrowserType;
            }
            else
            {
                _globalPreferencesService.LoginBrowserType = browserType;
            }

            await _uiDispatchService.SwitchToUiAsync();

            var result =  await AuthenticateAndLoginAsync(
                (operation, token) => StartOnlineLoginAsync(operation, browserType, forgottenPin, token),
                () => GetLoginOperationForStartState(State), requestPermissions: true);

            // A permission failure that switched to another agency is retried here once, as
            // RetryLogInChangingAgency.
            return await RetryLoginIfRetryableFailure(result);
        }


        private async Task<AuthenticationResult> StartOnlineLoginAsync(LoginOperation operation, BrowserType browserType, bool forgottenPin, CancellationToken token)
        {
            // Every operation that already has or is replacing a session authenticates with
            // Reauthenticate. LogIn and Unlock fall to the default branch, where the forgottenPin
            // flag decides the type.
            var authenticateType = operation switch
            {
                LoginOperation.ReAuthenticate => OnlineAuthenticateType.Reauthenticate,
                LoginOperation.Provisioning => OnlineAuthenticateType.Reauthenticate,
                LoginOperation.ChangingAgency => OnlineAuthenticateType.Reauthenticate,
                LoginOperation.RetryLogInChangingAgency => OnlineAuthenticateType.Reauthenticate,
                _ => forgottenPin ? OnlineAuthenticateType.ForgottenPin : OnlineAuthenticateType.Authenticate
            };

            var result = await _authenticationService.AuthenticateOnlineAsync(
                authenticateType, browserType, token);
            // Unlike the offline paths, the state is checked only after the browser flow returns.
            // A successful authentication that finds the state no longer fits is turned into a
            // cancelled result, so the caller returns Cancelled without resetting anything. A user
            // cancellation skips the check entirely.
            if (!result.Cancelled && !TryStartOperation(operation))
            {
                result.Success = false;
                result.Cancelled = true;
            }
            return result;
        }

        private async Task<AuthenticationResult> StartOfflineWithPinLoginAsync(LoginOperation operation, CancellationToken token)
        {
            // The state check comes before authentication, so a request made in the wrong state
            // never reaches the authentication service and reports cancelled.
            var result = TryStartOperation(operation)
                ? await _authenticationService.AuthenticOfflineWithPinBypassAsync()
                : new AuthenticationResult
                {
                    Success = false,
                    Cancelled = true
                };
            return result;
        }

        private async Task<AuthenticationResult> StartOfflineLoginAsync(LoginOperation operation, string pin, CancellationToken token)
        {
            var result = TryStartOperation(operation)
                ? await _authenticationService.AuthenticateOfflineAsync(pin)
                : new AuthenticationResult
                {
                    Success = false,
                    Cancelled = true
                };
            return result;
        }

        private LoginOperation GetLoginOperationForStartState(LoginState initialState)
        {
            // Maps the current state to the operation it implies: LoggedIn to ReAuthenticate,
            // Locked to Unlock, and any other state to LogIn.
            var operation = initialState switch
            {
                LoginState.LoggedIn => LoginOperation.ReAuthenticate,
                LoginState.Locked => LoginOperation.Unlock,
                _ => LoginOperation.LogIn
            };
            return operation;
        }

        private bool TryStartOperation(LoginOperation operation)
        {
            // LogIn, Provisioning and any other unlisted operation may start only from a
            // logged-out state. Agency operations need ChangingAgency, unlocking needs Locked and
            // reauthentication needs LoggedIn.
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
                // ChangingAgency falls to the default branch and moves to LoggingInOnline.
                // RetryLogInChangingAgency maps to the state it is already in, so UpdateState
                // raises no event for it.
                var newState = operation switch
                {
                    LoginOperation.Unlock => LoginState.LoggingInOffline,
                    LoginOperation.ReAuthenticate => LoginState.ReauthenticatingOnline,
                    LoginOperation.RetryLogInChangingAgency => LoginState.ChangingAgency,
                    _ => LoginState.LoggingInOnline
                };
                UpdateState(newState);
            }
            return canStart;
        }

        private Task<LoginResult> AuthenticateAndLoginAsync(
            Func<LoginOperation, CancellationToken, Task<AuthenticationResult>> authenticateAndStartLogin,
            Func<LoginOperation> getLoginOperation,
            bool requestPermissions)
        {
            // Each call cancels whatever login or logout is running in the queuer. The timeout is
            // applied to the new token source before the inner method receives its token.
            return _loginQueuer.CancelPreviousAndQueueAsync(token =>
                AuthenticateAndLoginAsync(
                    authenticateAndStartLogin,
                    getLoginOperation, 
                    requestPermissions,
                    token),
                tokenSource => tokenSource.CancelAfter(_authenticationTimeout));
        }

        private async Task<LoginResult> AuthenticateAndLoginAsync(
            Func<LoginOperation, CancellationToken, Task<AuthenticationResult>> authenticateAndStartLogin,
            Func<LoginOperation> getLoginOperation,
            bool requestPermissions,
            CancellationToken token)
        {
            // Evaluated here, inside the queued work rather than when the request was made, so the
            // operation matches the state at the time the work runs.
            var operation = getLoginOperation();
            using var scope = _logger.NewScope(s => s.Operation(operation));
            try
            {
                _logger.LogStartOperation("Started log in");

                // Authenticate
                var authResult = await authenticateAndStartLogin(operation, token);

                if (authResult.Success)
                {
                    return await CompleteLoginAfterSuccessfulAuthenticationAsync(authResult, operation, requestPermissions, token);
                }

                // Cancellation leaves the state as it is, while a plain authentication failure
                // below returns it to the start state for the operation.
                if (authResult.Cancelled)
                {
                    _logger.LogEndOperationFailure("Authentication cancelled");
                    return LoginResult.CreateCancelled();
                }

                _logger.LogEndOperationFailure("Authentication failed");
                await ResetStateToStartStateAsync(operation);
                return LoginResult.CreateAuthenticationError(
                        authResult.ErrorType, authResult.ErrorMessage, authResult.LockInfo);
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Unexpected error logging in");
                // Any unexpected exception ends in a full local logout, whatever the operation.
                // Only the reported error type separates Unlock from the other operations.
                await ResetToLoggedOutAsync();
                var errorType = operation == LoginOperation.Unlock ? 
                    LoginErrorType.UnlockGeneralError : LoginErrorType.GeneralLoginError;
                return LoginResult.CreateLoginWithError(errorType);
            }
        }
        
        private async Task ResetStateToStartStateAsync(LoginOperation operation)
        {
            // Queried up front, although only the LogIn and Unlock branches use the answer.
            var isOfflineAvailable = await IsLoginOfflineAvailableAsync();
            // ReAuthenticate goes back to LoggedIn and LogIn goes back to a logged-out state.
            // Unlock goes back to Locked when offline login is still possible. Agency operations
            // and every other operation, such as Provisioning, get a full local logout.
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
                    UpdateState(isOfflineAvailable ? LoginState.LoggedOutOfflineAvailable : LoginState.LoggedOut);
                    break;
                case LoginOperation.Unlock:
                    if (isOfflineAvailable)
                    {
                        UpdateState(LoginState.Locked);
                    }
                    else
                    {
                        await ResetToLoggedOutAsync();
                    }
                    break;
                default:
                    await ResetToLoggedOutAsync();
                    break;
            }
        }

        /// <summary>
        /// Invalidates tokens before the state reset. This is used when refreshing an existing
        /// session fails its permission check.
        /// </summary>
        private async Task ResetStateToStartStateAndResetTokensAsync(LoginOperation operation)
        {
            await _authenticationService.InvalidateTokensAsync(CancellationToken.None);
            await ResetStateToStartStateAsync(operation);
        }

        private async Task ResetToLoggedOutAsync()
        {
            // Skipped while a logout is already under way, so a nested call during LogoutAsync
            // returns without acting.
            if (State != LoginState.LoggingOut)
            {
                try
                {
                    UpdateState(LoginState.LoggingOut);
                    await _logoutService.LogOutServicesLocalOnlyAsync();
                }
                finally
                {
                    // In finally, so the state ends at LoggedOut even when the local logout
                    // throws. The exception still propagates to the caller.
                    UpdateState(LoginState.LoggedOut);
                }
            }
        }

        private async Task<LoginResult> CompleteLoginAfterSuccessfulAuthenticationAsync(
            AuthenticationResult authResult, LoginOperation operation, bool requestPermissions, CancellationToken token)
        {
            // Start new session
            var startNewSession = operation is LoginOperation.LogIn or LoginOperation.RetryLogInChangingAgency;
            // For example, LogIn starts a new session. ReAuthenticate with UserUpdated set ends
            // the old session and starts a new one. ReAuthenticate without UserUpdated only
            // refreshes the existing session.
            var updateUser = !startNewSession && authResult.UserUpdated;
            var startNewPartialSession = startNewSession || updateUser;

            // An agency change keeps its own state here instead of showing UpdatingUser.
            if (updateUser && operation != LoginOperation.ChangingAgency)
            {
                UpdateState(LoginState.UpdatingUser);
            }

            if (updateUser)
            {
                // The old session is ended before the new one starts, so the two sessions never
                // overlap.
                await _sessionManager.EndLoginSessionAsync();
            }

            try
            {
                if (startNewPartialSession)
                {
                    try
                    {
                        // UpdateState is handed to the session manager so that it can move the
                        // state while the session starts. The session manager's own permission
                        // failures surface as exceptions that are caught below.
                        await _sessionManager.StartNewLoginSessionAsync(
                            UpdateState, requestPermissions, token);
                    }
                    catch (DatabaseFormatException ex)
                    {
                        _logger.LogEndOperationFailure(ex, "Unexpected database format");
                        await ResetToLoggedOutAsync();
                        return LoginResult.CreateDatabaseFormatError(ex);
                    }
                    catch (ServerProvisioningException ex)
                    {
                        _logger.LogEndOperationFailure(ex, 
                            "Unable to complete server provisioning");
                        await ResetToLoggedOutAsync();
                        return LoginResult.CreateServerProvisioningError(ex);
                    }
                    catch (PermissionCheckException ex)
                    {
                        _logger.LogEndOperationFailure(ex, 
                            "Unable to check permissions for new session");
                        await ResetToLoggedOutAsync();
                        return LoginResult.CreateLoginWithError(LoginErrorType.PermissionCheckError);
                    }
                }
                else
                {
                    try
                    {
                        await _sessionManager.RefreshLoginSessionAsync(
                            UpdateState, requestPermissions, token);
                    }
                    catch (PermissionCheckException ex)
                    {
                        _logger.LogEndOperationFailure(ex, 
                            "Unable to check permissions for existing session");
                        // A failed refresh does not log out. It invalidates tokens and returns to
                        // the operation's start state, for example LoggedIn for ReAuthenticate.
                        await ResetStateToStartStateAndResetTokensAsync(operation);
                        return LoginResult.CreateLoginWithError(LoginErrorType.PermissionCheckError);
                    }
                }
            }
            catch (PermissionDeniedException ex)
            {
                _logger.LogEndOperationFailure(ex, "Not permitted to login");
                return await ChangeAgencyFromPermissionFailureAsync(ex, token);
            }

            // This check covers a token cancelled after the session calls have returned normally.
            // The state goes back to the operation's start state rather than to LoggedIn.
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
            // Queued like logins, so a logout cancels any login still running and is itself
            // bounded by the logout timeout.
            return await _loginQueuer.CancelPreviousAndQueueAsync(
                LogoutAsync,
                tokenSource => tokenSource.CancelAfter(_logoutTimeout));
        }

        private async Task<LogoutResult> LogoutAsync(CancellationToken token)
        {
            // Only the exact LoggedOut state short-circuits. LoggedOutOfflineAvailable still runs
            // the full logout.
            if (State == LoginState.LoggedOut)
            {
                _logger.LogInformation("Not logging out - already logged out");
                return LogoutResult.Success;
            }

            using var scope = _logger.NewScope(s => s.Operation(LoginOperation.LogOut));

            try
            {
                _logger.LogStartOperation("Started log out");

                UpdateState(LoginState.LoggingOut);

                var result = await _logoutService.LogOutServicesAsync(_globalPreferencesService.LoginBrowserType, token);

                // A null result or an error from the logout service is logged as an online error,
                // following the log text that the local part still succeeded.
                if (result is not null && result.Error == LogoutErrorType.None)
                {
                    _logger.LogEndOperationSuccess("Successfully logged out");
                }
                else
                {
                    _logger.LogEndOperationWarning("Successful local log out, online error: {onlineError}", result?.Error);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Unexpected exception while logging out");
                return LogoutResult.Failure(LogoutErrorType.UnexpectedException);
            }
            finally
            {
                // In finally, so the state ends at LoggedOut after success, an online error or an
                // exception.
                UpdateState(LoginState.LoggedOut);
            }
        }

        /// <summary>
        /// Runs directly rather than through the queuer. The session is ended only when the state
        /// counts as logged in, and the authentication service shuts down in every case.
        /// </summary>
        public async Task ShutdownAsync()
        {
            _logger.LogInformation("Shutting down");

            if (State.IsLoggedIn())
            {
                UpdateState(LoginState.LoggingOut);
                await _sessionManager.EndLoginSessionAsync();
            }

            await _authenticationService.ShutdownAsync();

            _logger.LogInformation("Shut down");
        }

        public async Task<LoginResult> ChangeAgencyAsync(string agencyId)
        {
            try
            {
                await _uiDispatchService.SwitchToUiAsync();

                // An agency id missing from the available agencies fails here and is handled by
                // the catch, which returns the state to LoggedIn.
                var agencySwitch = new AgencySwitchInfo(_authenticationService.User, _availableAgencies[agencyId]);
                // ChangingAgency must be set before authentication, because TryStartOperation
                // allows the ChangingAgency operation only from this state. Listeners receive the
                // switch info with this event.
                UpdateState(LoginState.ChangingAgency, agencySwitch);

                var agencyClient = _agencyClientFactory.Create();
                // The new agency is set on the server before reauthenticating, so the fresh
                // session is created for it.
                await agencyClient.SetCurrentAgencyAsync(agencyId);
            }
            catch (Exception ex)
            {
                UpdateState(LoginState.LoggedIn);
                _logger.LogError(ex, "Caught exception trying to change agency");
                return new LoginResult(LoginErrorType.ChangeAgencyError, "Failed to change agency", null, null, null);
            }

            var result = await AuthenticateAndLoginAsync(
                (operation, token) => StartOnlineLoginAsync(operation,
                    _globalPreferencesService.LoginBrowserType, false, token),
                () => LoginOperation.ChangingAgency, requestPermissions: true);

            return await RetryLoginIfRetryableFailure(result);
        }

        public async Task<LoginResult> ChangeAgencyFromPermissionFailureAsync(PermissionDeniedException ex, CancellationToken token)
        {
            try
            {
                // A null or empty list of agencies leaves no agency to switch to, so the login
                // simply fails after a local logout.
                if (ex.AvailableAgencies is not null and {Count: not 0})
                {
                    var firstAgency = ex.AvailableAgencies.First();
                    // Read before the local logout below, so the switch info carries the user of
                    // the failed login.
                    var currentUser = _authenticationService.User;

                    var agencyClient = _agencyClientFactory.Create();
                    await agencyClient.SetCurrentAgencyAsync(firstAgency.Id, token);

                    // Logging out first and then entering ChangingAgency sets up the state that
                    // RetryLogInChangingAgency needs in TryStartOperation.
                    await ResetToLoggedOutAsync();
                    UpdateState(LoginState.ChangingAgency,
                        new AgencySwitchInfo(currentUser, firstAgency));

                    // This error is the signal RetryLoginIfRetryableFailure looks for. For
                    // example, a denied LogIn with agencies A and B switches to A and then retries
                    // once.
                    return new LoginResult(LoginErrorType.LoginPermissionFailureRetryAvailable,
                        "Failed to login but retry available", null, null, null);
                }

                await ResetToLoggedOutAsync();
                return LoginResult.CreateLoginWithError(LoginErrorType.LoginPermissionFailure);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, "Caught exception trying to change agency");
                await ResetToLoggedOutAsync();
                return LoginResult.CreateLoginWithError(LoginErrorType.LoginPermissionFailure);
            }
        }

        private async Task<LoginResult> RetryLoginIfRetryableFailure(LoginResult result)
        {
            // The retry runs as RetryLogInChangingAgency, which starts a new session. A second
            // retryable failure is returned to the caller without another retry.
            if (result.Error == LoginErrorType.LoginPermissionFailureRetryAvailable)
            {
                result = await AuthenticateAndLoginAsync(
                    (operation, token) => StartOnlineLoginAsync(operation, 
                        _globalPreferencesService.LoginBrowserType, false, token),
                    () => LoginOperation.RetryLogInChangingAgency, requestPermissions: true);
            }
            return result;
        }

        private void OnIsUpdatingChanged(object sender, bool isUpdating)
        {
            // Only a change to updating moves the state to Upgrading. A change back leaves the
            // state as it is.
            if (_updateService.IsUpdating)
            {
                UpdateState(LoginState.Upgrading);
            }
        }

        private void OnStateChanged(LoginStateEventArgs args)
        {
            // Handlers run synchronously, on whatever thread called UpdateState.
            StateChanged?.Invoke(this, args);
        }
    }
}
