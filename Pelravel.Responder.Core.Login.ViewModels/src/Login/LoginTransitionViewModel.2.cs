using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.Navigation;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

/// <summary>
///     Represents a view model for the loading screen [blank screen we show while doing setup / login].
/// </summary>
public class LoginTransitionViewModel : BaseLoginViewModel
{
    private LoginTransitionInfo _transitionInfo;

    /// <summary>
    ///     Initializes a new instance of the <see cref="LoginTransitionViewModel"/> class.
    /// </summary>
    /// <param name="logger">Logs control behavior.</param>
    /// <param name="loginViewModel">Manages the navigation of the login view models.</param>
    /// <param name="globalPreferencesService">Used to read preferences service</param>
    /// <param name="agencyInfoService">Used to read agency info.</param>
    /// <param name="biometricsService">Used to get biometric availability.</param>
    public LoginTransitionViewModel(
        ILogger<LoginTransitionViewModel> logger,
        ILoginViewModelNavigationManager loginViewModel,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService
    ) : base(
        logger,
        loginViewModel,
        globalPreferencesService,
        agencyInfoService,
        biometricsService)
    {
    }

    /// <summary>
    ///     Gets or sets the transition info.
    /// </summary>
    public LoginTransitionInfo TransitionInfo
    {
        get => _transitionInfo;
        private set => SetProperty(ref _transitionInfo, value);
    }

    /// <inheritdoc/>
    public override void OnNavigatedTo(
        IRegion region,
        NavigationParameters p)
    {
        TransitionInfo = p.Get<LoginTransitionInfo>(ParameterNames.TransitionInfo);
    }

    /// <summary>
    ///     Resets the Transition information.
    /// </summary>
    public void ClearState()
    {
        TransitionInfo = new LoginTransitionInfo();
    }
}

/// <summary>
///     Bag class for the transition information.
/// </summary>
public class LoginTransitionInfo
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="LoginTransitionInfo"/> class.
    /// </summary>
    public LoginTransitionInfo(string title = null, string subtitle = null, string description = null, bool showLogout = false)
    {
        Title = title;
        Subtitle = subtitle;
        Description = description;
        ShowLogout = showLogout;
    }

    /// <summary>
    ///     Gets the title.
    /// </summary>
    public string Title { get; }

    /// <summary>
    ///     Gets the subtitle.
    /// </summary>
    public string Subtitle { get; }

    /// <summary>
    ///     Gets the description.
    /// </summary>
    public string Description { get; }

    /// <summary>
    ///     Gets a value indicating whether to show Logout.
    /// </summary>
    public bool ShowLogout { get; }
}
