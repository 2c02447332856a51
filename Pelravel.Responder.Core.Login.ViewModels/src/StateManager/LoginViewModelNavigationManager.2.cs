/*
 * Turns login-manager states and session-timer changes into screen changes for the sign-in flow,
 * and offers the user actions that call the login manager or provisioning service.
 * ShowInitialLoginViewModelAsync must run first: on a clean start it sets the logged-out state,
 * subscribes to both change events and navigates once directly; on a startup error it records the
 * error and shows the online view. Later events are dispatched into NavigateOnStateAsync, which
 * picks a login view inside the login dialog, a transition or update screen in the root region, or
 * the main view. Loading and error flags live on the shared StateManager.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Browser;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Core.Login.UserProvisioning;
using Pelravel.Responder.Core.Login.ViewModels.Login;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager
{
    public class LoginViewModelNavigationManager : ILoginViewModelNavigationManager
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;

        private readonly IUserProvisioningService _userProvisioningService;
        private readonly ILoginManager _loginManager;
        private readonly ILogger<LoginViewModelNavigationManager> _logger;
        private readonly IUiDispatchService _dispatchService;
        private readonly ISessionTimerService _sessionTimerService;
        private readonly IBrowserInfoService _browserInfoService;
        private readonly IAppUpdateViewModel _appUpdateViewModel;

        /// <summary>
        /// Navigation, dialog and dispatch services are read from uiContext once here and kept for
        /// the life of the instance; StateManager is exposed so callers share its loading and error
        /// state.
        /// </summary>
        public LoginViewModelNavigationManager(
            ILogger<LoginViewModelNavigationManager> logger,
            ILoginViewModelStateManager stateManager,
            IUserProvisioningService userProvisioningService,
            ILoginManager loginManager,
            ISessionTimerService sessionTimerService,
            IUiContext uiContext,
            IBrowserInfoService browserInfoService,
            IAppUpdateViewModel appUpdateViewModel)
        {
            StateManager = stateManager;

            _navigationService = uiContext.NavigationService;
            _dialogService = uiContext.DialogService;

            _userProvisioningService = userProvisioningService;
            _loginManager = loginManager;
            _logger = logger;
            _dispatchService = uiContext.DispatchService;

            _sessionTimerService = sessionTimerService;
            _browserInfoService = browserInfoService;
            _appUpdateViewModel = appUpdateViewModel;
        }

        /// <inheritdoc />
        public ILoginViewModelStateManager StateManager { get; }

        /// <inheritdoc/>
        public bool IsInlineLoginAvailable => _browserInfoService.IsInlineBrowserAvailable;

        /// <summary>
        /// Raised by the login manager. Being async void, the raiser regains control at the first
        /// await. The timer status is read when the dispatched work runs, and
        /// allowOnlineLoginPrompt stays false, so a LoggedOut state reached this way shows the PIN
        /// unlock view rather than the resume prompt unless the offline timer has expired.
        /// </summary>
        private async void LoginManagerOnStateChanged(object sender, LoginStateEventArgs e)
        {
            await _dispatchService.InvokeAsync(() => NavigateOnStateAsync(e.State, _sessionTimerService.CurrentStatus, e.AgencySwitchInfo));
        }

        /// <summary>
        /// Raised on timer changes. It pairs the new status with the login manager's current state
        /// and allows the resume prompt; for example, LoggedOut with OfflineTimerExpiringSoon leads
        /// to LoginResumeExpiredSessionViewModel.
        /// </summary>
        private async void SessionTimerServiceOnSessionTimerStatusChanged(object sender, SessionTimerStatus e)
        {
            await _dispatchService.InvokeAsync(() => NavigateOnStateAsync(_loginManager.State, e, allowOnlineLoginPrompt: true));
        }

        /// <summary>
        /// Views that end a flow clear IsLoading only after their navigation completes, while the
        /// logout and agency cases turn loading on before navigating, so it is already set when the
        /// transition appears.
        /// </summary>
        private async Task NavigateOnStateAsync(LoginState loginState, SessionTimerStatus sessionTimerStatus, AgencySwitchInfo agencySwitchInfo = null, bool allowOnlineLoginPrompt = false)
        {
            switch (loginState)
            {
                case LoginState.None:
                    await NavigateToLoginAsync<LoginOnlineViewModel>();
                    StateManager.IsLoading = false;
                    break;

                case LoginState.LoggedOut:
                    await NavigateToOfflineOrExpiredSessionAsync(sessionTimerStatus, allowOnlineLoginPrompt);
                    StateManager.IsLoading = false;
                    break;

                // Nothing navigates while sign-in runs: the previous error is cleared and loading
                // stays on until a later state navigates.
                case LoginState.InProgressOnline:
                case LoginState.InProgressOffline:
                    StateManager.Error = null;
                    StateManager.IsLoading = true;
                    break;

                case LoginState.None_Configuration:
                    StateManager.Error = null;
                    // Leave loading true
                    break;

                case LoginState.LoggedOut_Provisioning:
                    await NavigateToLoginAsync<LoginProvisioningViewModel>();
                    StateManager.IsLoading = false;
                    break;

                // IsLoading is handled inside NavigateToMainAsync, which turns it on and clears it
                // only on success.
                case LoginState.LoggedIn:
                    await NavigateToMainAsync();
                    break;

                // Both end-of-session states share one transition screen with no role or user
                // names; this path does not close the login dialog, unlike the agency-switch path.
                case LoginState.InProgressLogout:
                case LoginState.SetAgency_EndSession:
                    StateManager.IsLoading = true;
                    await NavigateToTransitionAsync(
                        new LoginTransitionInfo(
                            CurrentRole: null,
                            CurrentUser: null,
                            OperationText: Resources.Login_EndingSession));
                    break;

                // Loading is turned off before the update screen is shown, not after.
                case LoginState.Logout_Updating:
                    StateManager.IsLoading = false;
                    await NavigateToUpdateTransitionAsync();
                    break;

                case LoginState.SetAgency_Configure:
                    StateManager.IsLoading = true;
                    await NavigateToAgencySwitchTransitionAsync(agencySwitchInfo);
                    break;

                case LoginState.LoggedOut_OnlineSessionExpired:
                    // Navigate to the same process as if the online session had timed out,
                    // this handles both cases depending on the timer status.
                    await NavigateToOfflineOrExpiredSessionAsync(sessionTimerStatus, allowOnlineLoginPrompt);
                    StateManager.IsLoading = false;
                    break;

                // Any unlisted state throws; on the event paths this is raised inside the
                // dispatched work.
                default:
                    throw new ArgumentOutOfRangeException(nameof(loginState), loginState, null);
            }
        }

        /// <inheritdoc />
        public async Task ShowInitialLoginViewModelAsync(StartupResult startupResult = null)
        {
            // A null startupResult counts as a clean start, the same as StartupErrorType.None.
            if (startupResult == null || startupResult.Error == StartupErrorType.None)
            {
                StateManager.IsLoading = true;
                var initialState = await _loginManager.SetLoggedOutStateAsync();

                // Handlers are attached only on a clean start and only after
                // SetLoggedOutStateAsync returns, so the state it produced is navigated by the
                // direct call below, not by the event. Each call on this path attaches the
                // handlers again.
                _loginManager.StateChanged += LoginManagerOnStateChanged;
                _sessionTimerService.SessionTimerStatusChanged += SessionTimerServiceOnSessionTimerStatusChanged;

                await NavigateOnStateAsync(initialState, _sessionTimerService.CurrentStatus, allowOnlineLoginPrompt: true);
            }
            else
            {
                // No handlers are attached on a failed startup, so later login or timer changes do
                // not navigate from here; IsLoading is left as it was.
                StateManager.Error = startupResult.ToLoginError();
                await NavigateToLoginAsync<LoginOnlineViewModel>();
            }
        }

        /// <inheritdoc />
        public async Task<LoginResult> LoginAsync(BrowserType browserType)
        {
            using (_logger.NewScope(s => s.UserAction(UserAction.BeginLoginOnline)))
            {
                _logger.LogStartUserAction("User initiated login");

                var result = await _loginManager.LoginOnlineAsync(browserType);
                // Error is always overwritten with the result's error, so a result without one
                // clears an earlier message.
                StateManager.Error = result.ToLoginError();

                return result;
            }
        }

        /// <inheritdoc />
        public async Task<LoginResult> UnlockHelloAsync()
        {
            // Unlike the other actions, this opens no logging scope and leaves Error untouched.
            return await _loginManager.LoginOfflineHelloAsync();
        }

        /// <inheritdoc />
        public async Task<LoginResult> UnlockAsync(string pin)
        {
            using (_logger.NewScope(s => s.UserAction(UserAction.BeginLoginOnline)))
            {
                _logger.LogStartUserAction("User initiated login offline");

                var result = await _loginManager.LoginOfflineAsync(pin);
                // Error is set only when the result carries one, so an earlier message survives a
                // successful unlock.
                if (result.ToLoginError() != null)
                {
                    StateManager.Error = result.ToLoginError();
                }

                return result;
            }
        }

        /// <inheritdoc />
        public async Task<bool> ProvisionPinAsync(string pin)
        {
            using (_logger.NewScope(s => s.UserAction(UserAction.BeginProvisionPin)))
            {
                _logger.LogStartUserAction("User initiated pin provision");

                // IsLoading is cleared here only on failure; on success it drops once
                // NavigateOnStateAsync later reaches a state that clears it. A false result
                // becomes the PIN provisioning error.
                StateManager.IsLoading = true;

                var result = await _userProvisioningService.ProvisionPinAsync(pin);
                if (!result)
                {
                    StateManager.Error = Resources.Login_PinProvisioningError.ToLoginError();
                    StateManager.IsLoading = false;
                }

                return result;
            }
        }

        /// <inheritdoc />
        public async Task<LoginResult> ForgotPinAsync(BrowserType browserType)
        {
            using (_logger.NewScope(s => s.UserAction(UserAction.BeginForgotPin)))
            {
                _logger.LogStartUserAction("User initiated forgot pin");

                var result = await _loginManager.ForgottenPinLoginAsync(browserType);
                // As in LoginAsync, Error is overwritten even when the result has no error,
                // clearing any earlier message.
                StateManager.Error = result.ToLoginError();

                return result;
            }
        }

        /// <inheritdoc />
        public async Task<LoginResult> ChangeAgencyAsync(string agency)
        {
            using (_logger.NewScope(s => s.UserAction(UserAction.BeginLoginOnline)))
            {
                _logger.LogStartUserAction("User initiated change agency");

                var result = await _loginManager.ChangeAgencyAsync(agency);

                StateManager.Error = result.ToLoginError();
                return result;
            }
        }

        /// <inheritdoc />
        public async Task NavigateToPinUnlockAsync()
        {
            await NavigateToLoginAsync<LoginOfflineViewModel>();
        }

        /// <inheritdoc />
        public async Task<LogoutResult> LogoutAsync()
        {
            using (_logger.NewScope(s => s.UserAction(UserAction.BeginLogout)))
            {
                _logger.LogStartUserAction("User initiated logout");

                var result = await _loginManager.LogoutAsync();
                // The ??= keeps an error already set, so a logout error appears only when none was
                // present.
                StateManager.Error ??= result.ToLoginError();

                return result;
            }
        }

        /// <inheritdoc />
        public async Task LogoutAndUpdateAsync()
        {
            // The update starts only after the logout call returns, whatever its result.
            await LogoutAsync();
            await _appUpdateViewModel.UpdateAsync();
        }

        private async Task NavigateToOfflineOrExpiredSessionAsync(
            SessionTimerStatus sessionTimerStatus,
            bool allowOnlineLoginPrompt)
        {
            // OfflineTimerExpired always shows the online view; NotExpiringSoon or ExpiringSoon
            // show the resume prompt only when allowOnlineLoginPrompt is true; every other
            // combination shows the PIN unlock view.
            if (sessionTimerStatus == SessionTimerStatus.OfflineTimerExpired)
            {
                await NavigateToLoginAsync<LoginOnlineViewModel>();
            }
            else if (allowOnlineLoginPrompt &&
                     sessionTimerStatus is
                         SessionTimerStatus.OfflineTimerNotExpiringSoon or
                         SessionTimerStatus.OfflineTimerExpiringSoon)
            {
                await NavigateToLoginAsync<LoginResumeExpiredSessionViewModel>();
            }
            else
            {
                await NavigateToLoginAsync<LoginOfflineViewModel>();
            }
        }

        private async Task NavigateToAgencySwitchTransitionAsync(AgencySwitchInfo? agencySwitchInfo)
        {
            // The login dialog is closed before the transition; null-conditional access lets
            // missing switch info, agency or user reach the transition as null names.
            _dialogService.Close<LoginRootViewModel>();
            await NavigateToTransitionAsync(
                new LoginTransitionInfo(
                    CurrentRole: agencySwitchInfo?.Agency?.Name,
                    CurrentUser: agencySwitchInfo?.User?.FirstAndLastNamesCombined(),
                    OperationText: Resources.Login_Configuring,
                    IsAgencyTransition: true));
        }

        /// <summary>
        /// Replaces the root region content with the transition screen, handing transitionInfo over
        /// under the "TransitionInfo" key.
        /// </summary>
        private async Task NavigateToTransitionAsync(LoginTransitionInfo transitionInfo)
        {
            var parms = new NavigationParameters
            {
                ["TransitionInfo"] = transitionInfo
            };

            await _navigationService.NavigateAsync<LoginTransitionViewModel>(
                "RootRegion",
                parms);
        }

        private async Task NavigateToUpdateTransitionAsync()
        {
            // The login dialog is closed before the update screen replaces the root region
            // content.
            _dialogService.Close<LoginRootViewModel>();
            await _navigationService.NavigateAsync<LoginUpdatingViewModel>("RootRegion");
        }

        /// <summary>
        /// Resets the transition view only when the root region exists and the transition view is
        /// its current content; otherwise nothing happens.
        /// </summary>
        private void ClearTransitionViewState()
        {
            if (_navigationService.RegionCollection.ContainsRegionByName("RootRegion"))
            {
                var rootRegion = _navigationService.RegionCollection["RootRegion"];
                if (rootRegion.Current is LoginTransitionViewModel transitionViewModel)
                {
                    transitionViewModel.ClearState();
                }
            }
        }

        /// <summary>
        /// Login views are shown in LoginRegion inside the LoginRootViewModel dialog, so the dialog
        /// is shown before navigating within it; p is passed through unchanged and may be null.
        /// </summary>
        private async Task NavigateToLoginAsync<T>(NavigationParameters? p = null)
            where T : BaseLoginViewModel
        {
            _logger.LogInformation("Navigating login view model {type}", typeof(T).Name);

            _dialogService.Show<LoginRootViewModel>();
            await _navigationService.NavigateAsync<T>(
                "LoginRegion",
                p);

            // Runs after the login view is shown, resetting any transition screen still current in
            // the root region.
            ClearTransitionViewState();
        }

        /// <summary>
        /// Closes the login dialog before the main view fills the root region. On failure IsLoading
        /// stays true, the error is recorded and logged, and a logout is requested through the
        /// login manager.
        /// </summary>
        private async Task NavigateToMainAsync()
        {
            try
            {
                StateManager.IsLoading = true;

                _logger.LogInformation("Navigating main view model");
                _dialogService.Close<LoginRootViewModel>();
                await _navigationService.NavigateAsync<IMainViewModel>("RootRegion");

                StateManager.IsLoading = false;
                StateManager.Error = null;
            }
            catch (Exception e)
            {
                StateManager.Error = e.ToLoginError();

                _logger.LogError(e, "Error navigating to main");
                await _loginManager.LogoutAsync();
            }
        }
    }
}
