using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Info_UpdatePropertyValues = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

/// <summary>
///     Represents the view model for the expired session login view.
/// </summary>
public class LoginResumeExpiredSessionViewModel : BaseUpdateCheckingLoginViewModel
{
    private readonly IUiContext _uiContext;
    private readonly IIdentitySource _user;
    private readonly ISessionTimerService _timerService;
    private ActionCommand _usePinLoginCommand;
    private string _sessionBannerText;
    private string _pinLoginPrompt;


    /// <summary>
    ///     Initializes an instance of the <see cref="LoginResumeExpiredSessionViewModel"/> class.
    /// </summary>
    /// <param name="logger">Logs control behavior.</param>
    /// <param name="lightDarkMode">Provides light-dark mode theme support.</param>
    /// <param name="loginViewModel">Login view model manager.</param>
    /// <param name="updateService">Used to check for updates.</param>
    /// <param name="uiContext">UI Context</param>
    /// <param name="user">The user to log in with.</param>
    /// <param name="timerService">Session Timer Service.</param>
    /// <param name="globalPreferencesService">Used to read preferences service</param>
    /// <param name="agencyInfoService">Agency info service.</param>
    /// <param name="biometricsService">Used to get biometric availability.</param>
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
        : base(
            logger,
            lightDarkMode,
            loginViewModel,
            updateService,
            globalPreferencesService,
            agencyInfoService,
            biometricsService)
    {
        _uiContext = uiContext;
        _user = user;
        _timerService = timerService;
        _timerService.SessionTimerStatusChanged += TimerServiceOnSessionTimerStatusChanged;
        UpdateText(_timerService.CurrentStatus);
    }

    private void UpdateText(SessionTimerStatus status)
    {
        switch (status)
        {
            case SessionTimerStatus.Expiring:
                SessionBannerText = Resources.Login_SessionExpiringBanner;
                PinLoginPrompt = Resources.Login_SessionExpiringPinEntryContinue;
                break;
            default:
                SessionBannerText = Resources.Login_SessionExpiredBanner;
                PinLoginPrompt = Resources.Login_SessionExpiredPinEntryContinue;
                break;
        }
    }


    /// <summary>
    ///     Gets user name.
    /// </summary>
    public string UserName => string.Format(
        Info_UpdatePropertyValues.Infrastructure_ReadableUserName,
        _user.User.FirstName,
        _user.User.LastName);

    /// <summary>
    ///     Gets not user prompt.
    /// </summary>
    public string NotUserPrompt => string.Format(Resources.Login_NotUser, UserName);

    public string SessionBannerText
    {
        get => _sessionBannerText;
        set => SetProperty(ref _sessionBannerText, value);
    }
    
    public string PinLoginPrompt
    {
        get => _pinLoginPrompt;
        set => SetProperty(ref _pinLoginPrompt, value);
    }
    
    public ActionCommand UsePinLoginCommand => _usePinLoginCommand ??= 
        new ActionCommand(UsePinButtonPressed);
    
    /// <summary>
    ///     To be called while still on the UI thread
    /// </summary>
    private async void UsePinButtonPressed()
    {
        await LoginViewModelManager.NavigateToPinUnlockAsync();
    }

    private async void TimerServiceOnSessionTimerStatusChanged(
        object sender,
        SessionTimerStatus e)
    {
        await _uiContext.DispatchService.InvokeAsync(Action);

        void Action()
        {
            UpdateText(e);
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        _timerService.SessionTimerStatusChanged -= TimerServiceOnSessionTimerStatusChanged;
    }
}
