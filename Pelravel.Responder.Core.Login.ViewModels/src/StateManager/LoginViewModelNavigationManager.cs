/*
 * Turns login-manager states and session-timer status into screen changes for the sign-in flow,
 * and exposes the user actions (online sign-in, PIN unlock, PIN setup, forgotten PIN, agency
 * change, logout) that call the login manager. ShowInitialLoginViewModelAsync must run first. On a
 * clean start it puts the login manager into the logged-out state, subscribes to both change
 * events and navigates once directly. On a startup failure it records the error and shows the
 * online sign-in view without subscribing. After that, every state or timer change is dispatched
 * to NavigateOnStateAsync, which picks one of four targets: a login view inside the login dialog,
 * a transition screen, the update screen, or the main view. The action methods mostly pass work to
 * the login manager and copy its error into the shared StateManager, whose IsLoading and Error are
 * also set by the navigation code.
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
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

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
    /// The navigation, dialog and dispatch services are taken from uiContext once here.
    /// StateManager is exposed publicly so callers share its loading and error state.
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

    public ILoginViewModelStateManager StateManager { get; }

    /// <summary>
    /// Read from the browser info service on every access; nothing here caches it.
    /// </summary>
    public bool IsInlineLoginAvailable => _browserInfoService.IsInlineBrowserAvailable;

    /// <summary>
    /// Raised by the login manager. The timer status is read when the dispatched work runs.
    /// allowOnlineLoginPrompt keeps its default of false, so an offline state reached this way
    /// shows the PIN unlock view, not the resume prompt, unless the session has expired.
    /// </summary>
    private void LoginManagerOnStateChanged(object? sender, LoginStateEventArgs e)
    {
#pragma warning disable CS4014 // We don't need to await this task, update it in the background
        // Use the new dispatch service for async calls
        _dispatchService.InvokeAsync(() => NavigateOnStateAsync(e.State, _sessionTimerService.CurrentStatus, e.AgencySwitchInfo));
#pragma warning restore CS4014
    }

    /// <summary>
    /// Raised on timer changes. It pairs the new status with the login manager's current state and
    /// allows the resume prompt. For example, LoggedOutPinAvailable plus Expired leads to
    /// LoginResumeExpiredSessionViewModel.
    /// </summary>
    private void SessionTimerServiceOnSessionTimerStatusChanged(object? sender, SessionTimerStatus e)
    {
#pragma warning disable CS4014 // We don't need to await this task, update it in the background
        // Use the new dispatch service for async calls
        _dispatchService.InvokeAsync(() => NavigateOnStateAsync(_loginManager.State, e,
            allowOnlineLoginPrompt: true));
#pragma warning restore CS4014
    }

    /// <summary>
    /// Maps states to screens. Views that end a flow clear IsLoading only after their navigation
    /// finishes. The logout and agency-switch cases set IsLoading before navigating, so loading is
    /// already on while the transition screen appears.
    /// </summary>
    private async Task NavigateOnStateAsync(
        LoginState loginState,
        SessionTimerStatus sessionTimerStatus,
        AgencySwitchInfo? agencySwitchInfo = null,
        bool allowOnlineLoginPrompt = false)
    {
        switch (loginState)
        {
            case LoginState.LoggedOutPinUnavailable:
            case LoginState.RestartRequired:
                await NavigateToLoginAsync<LoginOnlineViewModel>();
                StateManager.IsLoading = false;
                break;
            case LoginState.LoggedOutPinAvailable:
                await NavigateToOfflineOrExpiredSessionAsync(sessionTimerStatus, allowOnlineLoginPrompt);
                StateManager.IsLoading = false;
                break;
            // Sign-in is in progress, so nothing navigates. The previous error is cleared and
            // loading stays on until a later state navigates.
            case LoginState.LoggingIn:
            case LoginState.Unlocking:
                StateManager.Error = null;
                StateManager.IsLoading = true;
                break;
            // Only the error is cleared; IsLoading keeps whatever value it had.
            case LoginState.Reauthenticating:
                StateManager.Error = null;
                break;
            case LoginState.UserProvisioning:
                await NavigateToLoginAsync<LoginProvisioningViewModel>();
                StateManager.IsLoading = false;
                break;
            // IsLoading is handled inside NavigateToMainAsync, which turns it on and clears it on
            // success.
            case LoginState.LoggedIn:
                await NavigateToMainAsync();
                break;
            case LoginState.LoggingOut:
            case LoginState.SwitchingUser:
                //Navigate to transition view
                // This will be triggered when the user logs out, but not in the base case because we're starting up in the logged out state
                StateManager.IsLoading = true;
                await NavigateToTransitionAsync(new LoginTransitionInfo(null, null, Resources.Login_EndingSession));
                break;
            case LoginState.Updating:
                //Turn off loading
                StateManager.IsLoading = false;
                //Navigate to update transition
                await NavigateToUpdateTransitionAsync();
                break;
            case LoginState.Locked:
                await NavigateToOfflineOrExpiredSessionAsync(sessionTimerStatus, allowOnlineLoginPrompt);
                StateManager.IsLoading = false;
                break;
            case LoginState.ChangingAgency:
                StateManager.IsLoading = true;
                await NavigateToAgencySwitchTransitionAsync(agencySwitchInfo);
                break;
            // Any state not listed throws; on the event paths this lands in the dispatched task,
            // which the handlers do not await.
            default:
                throw new ArgumentOutOfRangeException(nameof(loginState), loginState, null);
        }
    }

    public async Task ShowInitialLoginViewModelAsync(StartupResult? startupResult = null)
    {
        // A null startupResult counts as a clean start, the same as StartupErrorType.None.
        if (startupResult is null || startupResult.Error == StartupErrorType.None)
        {
            //Fire first loading state here
            StateManager.IsLoading = true;
            //Set the login manager state to logged out, which fires state changed and handles navigation
            var loginState = await _loginManager.SetLoggedOutStateAsync();

            /*
                * Setup the state manager to listen for login state changes
                * This is used to update the state manager with the current login state
                * We use the login manager to set the state of the view model
                * This way we don't need to duplicate state updates in the view model
                * And updates can be done in one place
                * The state that is passed comes from the login manager and is based on some inputs
                * But also state navigation, and error messages are updated here
            */
            _loginManager.StateChanged += LoginManagerOnStateChanged;
            // Both subscriptions happen only on a clean start and only after
            // SetLoggedOutStateAsync has returned. The state it produced is therefore navigated by
            // the direct call below, not by the event.
            _sessionTimerService.SessionTimerStatusChanged += SessionTimerServiceOnSessionTimerStatusChanged;
            await NavigateOnStateAsync(loginState, _sessionTimerService.CurrentStatus,
                allowOnlineLoginPrompt: true);
        }
        else
        {
            // On a failed startup no handlers are attached, so later login-manager or timer
            // changes do not navigate from here. IsLoading is not touched on this path.
            StateManager.Error = startupResult.ToLoginError();
            await NavigateToLoginAsync<LoginOnlineViewModel>();
        }
    }

    /// <summary>
    /// Always overwrites Error with the result's error, so a result without an error clears an
    /// earlier message.
    /// </summary>
    public async Task<LoginResult> LoginAsync(BrowserType browserType)
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.Login));
        _logger.LogStartUserAction("User initiated login");
        var result = await _loginManager.LoginOnlineAsync(browserType);
        StateManager.Error = result.ToLoginError();
        return result;
    }

    /// <summary>
    /// Unlike the other actions, it opens no logging scope and leaves Error untouched.
    /// </summary>
    public async Task<LoginResult> UnlockHelloAsync()
    {
        return await _loginManager.LoginOfflineHelloAsync();
    }

    public async Task<LoginResult> UnlockAsync(string pin)
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.Login));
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

    public async Task<LoginResult> AuthenticatePin(string pin)
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.ProvisionOffline));
        _logger.LogStartUserAction("User authenticated existing pin");
        var result = await _loginManager.AuthenticatePinAsync(pin);
        if (result.ToLoginError() != null)
        {
            StateManager.Error = result.ToLoginError();
        }

        return result;
    }

    /// <summary>
    /// IsLoading is set here and cleared here only on failure. On success it drops when
    /// NavigateOnStateAsync later reaches a case that clears it. A false result becomes the PIN
    /// provisioning error.
    /// </summary>
    public async Task<bool> ProvisionPinAsync(string pin)
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.InitialOfflineProvision));
        _logger.LogStartUserAction("User initiated pin provision");
        StateManager.IsLoading = true;
        bool provisioned = await _userProvisioningService.ProvisionPinAsync(pin);
        if (!provisioned)
        {
            StateManager.Error = Resources.Login_PinProvisioningError.ToLoginError();
            StateManager.IsLoading = false;
        }

        return provisioned;
    }

    public async Task<LoginResult> ForgotPinAsync(BrowserType browserType)
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.ForgotOfflinePin));
        _logger.LogStartUserAction("User initiated forgot pin");
        var result = await _loginManager.ForgottenPinLoginAsync(browserType);
        StateManager.Error = result.ToLoginError();
        return result;
    }

    public async Task<LoginResult> ChangeAgencyAsync(string agency)
    {
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.Login));
        _logger.LogStartUserAction("User initiated change agency");
        var result = await _loginManager.ChangeAgencyAsync(agency);
        StateManager.Error = result.ToLoginError();
        return result;
    }

    /// <summary>
    /// Shows the PIN unlock view directly, without consulting the login state or the timer status.
    /// </summary>
    public async Task NavigateToPinUnlockAsync()
    {
        await NavigateToLoginAsync<LoginOfflineViewModel>();
    }

    public async Task<LogoutResult> LogoutAsync()
    {
        //Notify user is beginning logout.
        using var scope = _logger.NewScope(s => s.UserAction(UserAction.Logout));
        _logger.LogStartUserAction("User initiated logout");
        var logoutResult = await _loginManager.LogoutAsync();
        // ??= keeps an error that is already set, so a logout error appears only when none was
        // present.
        StateManager.Error ??= logoutResult.ToLoginError();
        return logoutResult;
    }

    /// <summary>
    /// The update starts only after the logout call returns, whatever its result.
    /// </summary>
    public async Task LogoutAndUpdateAsync()
    {
        await LogoutAsync();
        await _appUpdateViewModel.UpdateAsync();
    }

    /// <summary>
    /// OfflineAccessExpired always shows the online view. ExpiringSoon or Expired shows the resume
    /// prompt only when allowOnlineLoginPrompt is true, and otherwise the PIN unlock view. Any
    /// other status also shows the PIN unlock view.
    /// </summary>
    private async Task NavigateToOfflineOrExpiredSessionAsync(SessionTimerStatus sessionTimerStatus,
        bool allowOnlineLoginPrompt)
    {
        switch (sessionTimerStatus)
        {
            case SessionTimerStatus.OfflineAccessExpired:
                await NavigateToLoginAsync<LoginOnlineViewModel>();
                break;
            case SessionTimerStatus.ExpiringSoon when allowOnlineLoginPrompt:
            case SessionTimerStatus.Expired when allowOnlineLoginPrompt:
                await NavigateToLoginAsync<LoginResumeExpiredSessionViewModel>();
                break;
            case SessionTimerStatus.ExpiringSoon:
            case SessionTimerStatus.Expired:
            default:
                await NavigateToLoginAsync<LoginOfflineViewModel>();
                break;
        }
    }


    private async Task NavigateToAgencySwitchTransitionAsync(AgencySwitchInfo? agencySwitchInfo)
    {
        // Null-conditional access lets a missing switch info, agency or user reach the transition
        // as null names.
        await NavigateToTransitionAsync(new LoginTransitionInfo(agencySwitchInfo?.Agency?.Name,
            agencySwitchInfo?.User?.FirstAndLastNamesCombined(), Resources.Login_Configuring, true));
    }

    /// <summary>
    /// All dialogs are force-closed before the transition replaces the root region content.
    /// </summary>
    private async Task NavigateToTransitionAsync(LoginTransitionInfo transitionInfo)
    {
        //Close all dialogs
        CloseAllDialogs();
        await _navigationService.NavigateAsync<LoginTransitionViewModel>("RootRegion",
            new NavigationParameters { ["TransitionInfo"] = transitionInfo });
    }

    private async Task NavigateToUpdateTransitionAsync()
    {
        //Close all dialogs
        CloseAllDialogs();
        await _navigationService.NavigateAsync<LoginUpdatingViewModel>("RootRegion");
    }

    private void CloseAllDialogs()
    {
        _dialogService.ForceCloseAll();
    }

    /// <summary>
    /// Resets the transition view only when it is the current content of the root region; otherwise
    /// nothing happens.
    /// </summary>
    private void ClearTransitionViewState()
    {
        if (_navigationService.RegionCollection.TryGetRegionByName("RootRegion", out var region))
        {
            if (region.Current is LoginTransitionViewModel transitionVm)
            {
                transitionVm.ClearState();
            }
        }
    }

    /// <summary>
    /// Login views are shown in LoginRegion, inside the LoginRootViewModel dialog, so the dialog is
    /// shown before navigating within it.
    /// </summary>
    private async Task NavigateToLoginAsync<T>(NavigationParameters? p = null)
        where T : BaseLoginViewModel
    {
        _logger.LogInformation("Navigating login view model {type}", typeof(T).Name);

        _dialogService.Show<LoginRootViewModel>();

        await _navigationService.NavigateAsync<T>("LoginRegion", p);
        //Clear transition to reset pending login events, so we don't see them animate when performing another transition
        ClearTransitionViewState();
    }

    /// <summary>
    /// The login dialog is closed before the main view fills the root region. On failure, IsLoading
    /// stays true, the error is recorded and logged, and a logout is requested through the login
    /// manager.
    /// </summary>
    private async Task NavigateToMainAsync()
    {
        //Something could happen while we are navigating to main, so set loading state to true
        //To indicate to the user that we are waiting for something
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
            //Attempt logout
            await _loginManager.LogoutAsync();
        }
    }
}
