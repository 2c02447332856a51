/*
 * Backs a transition screen whose title, subtitle, description and logout visibility are passed in
 * through the navigation parameters. ClearState resets them to an empty set. LoginTransitionInfo
 * is the immutable holder for those four values.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class LoginTransitionViewModel : BaseLoginViewModel
{
    private LoginTransitionInfo _transitionInfo;

    public LoginTransitionViewModel(
        ILogger<LoginTransitionViewModel> logger,
        IUiContext uiContext,
        ILoginViewModelNavigationManager loginViewModel,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService)
        : base(logger, uiContext, loginViewModel, globalPreferencesService, agencyInfoService, biometricsService)
    {
    }

    public LoginTransitionInfo TransitionInfo
    {
        get => _transitionInfo;
        private set => SetProperty(ref _transitionInfo, value);
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // Replaces the displayed info with the value stored under the "TransitionInfo" parameter
        // key.
        TransitionInfo = p.Get<LoginTransitionInfo>("TransitionInfo");
    }

    public void ClearState()
    {
        // Resets to the defaults: all three texts null and ShowLogout false.
        TransitionInfo = new LoginTransitionInfo();
    }
}

/// <summary>
/// All four values are optional and can only be set through the constructor.
/// </summary>
public class LoginTransitionInfo
{
    public LoginTransitionInfo(string? title = null, string? subtitle = null, string? description = null, bool showLogout = false)
    {
        Title = title;
        Subtitle = subtitle;
        Description = description;
        ShowLogout = showLogout;
    }

    public string? Title { get; }
    public string? Subtitle { get; }
    public string? Description { get; }
    public bool ShowLogout { get; }
}
