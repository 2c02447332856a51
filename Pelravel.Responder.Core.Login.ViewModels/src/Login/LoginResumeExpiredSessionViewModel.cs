/*
 * Backs the screen shown when a session is expiring or has expired. It subscribes to the session
 * timer in its constructor and sets the banner and PIN prompt text from the timer's current
 * status, then refreshes that text through the UI dispatcher whenever the status changes. Destroy
 * removes the subscription. A command lets the user switch to PIN unlock through the navigation
 * manager.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class LoginResumeExpiredSessionViewModel : BaseUpdateCheckingLoginViewModel
{
    private readonly IIdentitySource _user;
    private readonly ISessionTimerService _timerService;

    private ActionCommandBase? _usePinLoginCommand;
    private string? _sessionBannerText;
    private string? _pinLoginPrompt;

    public LoginResumeExpiredSessionViewModel(
        ILogger<LoginResumeExpiredSessionViewModel> logger,
        ILightDarkModeViewModel lightDarkMode,
        ILoginViewModelNavigationManager loginViewModel,
        IUpdateService updateService,
        IUiContext uiContext,
        IIdentitySource user,
        ISessionTimerService timerService,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService)
        : base(logger, uiContext, lightDarkMode, loginViewModel, updateService, globalPreferencesService, agencyInfoService, biometricsService)
    {
        _user = user;
        _timerService = timerService;
        // Subscribing here gives the timer service a reference to this view model until Destroy
        // removes the handler.
        _timerService.SessionTimerStatusChanged += TimerServiceOnSessionTimerStatusChanged;
        // The text is set from the status at construction time, so it is correct before any change
        // event fires.
        UpdateText(_timerService.CurrentStatus);
    }

    /// <summary>
    /// Only ExpiringSoon selects the expiring text; every other status shows the expired banner and
    /// prompt.
    /// </summary>
    private void UpdateText(SessionTimerStatus status)
    {
        if (status == SessionTimerStatus.ExpiringSoon)
        {
            SessionBannerText = Resources.Login_SessionExpiringBanner;
            PinLoginPrompt = Resources.Login_SessionExpiringPinEntryContinue;
        }
        else
        {
            SessionBannerText = Resources.Login_SessionExpiredBanner;
            PinLoginPrompt = Resources.Login_SessionExpiredPinEntryContinue;
        }
    }

    /// <summary>
    /// Built from the shared readable-name format in the infrastructure resources, with first name
    /// and last name as its two arguments.
    /// </summary>
    public string UserName => string.Format(Infrastructure.ViewModels.Properties.Resources.Infrastructure_ReadableUserName, _user.User.FirstName, _user.User.LastName);

    /// <summary>
    /// Built on UserName, so both texts show the same form of the name.
    /// </summary>
    public string NotUserPrompt => string.Format(Resources.Login_NotUser, UserName);

    public string? SessionBannerText
    {
        get => _sessionBannerText;
        set => SetProperty(ref _sessionBannerText, value);
    }

    public string? PinLoginPrompt
    {
        get => _pinLoginPrompt;
        set => SetProperty(ref _pinLoginPrompt, value);
    }

    public ICommand UsePinLoginCommand =>
        _usePinLoginCommand ??= CreateCommand(UserAction.UsePinLogin, UsePinButtonPressed);

    private async void UsePinButtonPressed()
    {
        await LoginViewModelManager.NavigateToPinUnlockAsync();
    }

    /// <summary>
    /// The text update runs through the UI dispatcher, so the property-changed events are raised
    /// there.
    /// </summary>
    private async void TimerServiceOnSessionTimerStatusChanged(object? sender, SessionTimerStatus e)
    {
        await _uiContext.DispatchService.InvokeAsync(() => UpdateText(e));
    }

    public override void Destroy()
    {
        base.Destroy();
        // Base clean-up runs first, then the timer handler is detached.
        _timerService.SessionTimerStatusChanged -= TimerServiceOnSessionTimerStatusChanged;
    }
}
