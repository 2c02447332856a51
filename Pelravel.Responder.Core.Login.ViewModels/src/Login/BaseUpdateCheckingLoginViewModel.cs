/*
 * Adds a light/dark mode view model to the base sign-in screen. Each time the screen is navigated
 * to, it also starts an update status check without waiting for it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class BaseUpdateCheckingLoginViewModel : BaseLoginViewModel
{
    private readonly IUpdateService _updateService;

    public BaseUpdateCheckingLoginViewModel(
        ILogger<BaseUpdateCheckingLoginViewModel> logger,
        IUiContext uiContext,
        ILightDarkModeViewModel lightDarkMode,
        ILoginViewModelNavigationManager loginViewModel,
        IUpdateService updateService,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService)
        : base(logger, uiContext, loginViewModel, globalPreferencesService, agencyInfoService, biometricsService)
    {
        LightDarkMode = lightDarkMode;
        _updateService = updateService;
    }

    public ILightDarkModeViewModel LightDarkMode { get; }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // The base refresh of the commands runs first, and the update check starts afterwards.
        base.OnNavigatedTo(region, p);
        FireAndForgetUpdateCheck();
    }

    private void FireAndForgetUpdateCheck()
    {
        // The task is discarded, so navigation never waits on the check and its outcome or failure
        // is not observed here.
        _ = _updateService.CheckStatusAsync();
    }
}
