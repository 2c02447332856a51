/*
 * Adds two things to the login base: the light/dark mode view model for binding, and an update
 * status check that starts each time the screen is navigated to. The base navigation hook runs
 * first, then the check is started. Its task is not awaited, so navigation completes without
 * waiting for the update service.
 */
using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login
{
    public class BaseUpdateCheckingLoginViewModel : BaseLoginViewModel
    {
        private readonly IUpdateService _updateService;

        public BaseUpdateCheckingLoginViewModel(ILogger logger, ILightDarkModeViewModel lightDarkMode, ILoginViewModelNavigationManager loginViewModel,
            IUpdateService updateService, IGlobalPreferencesService globalPreferencesService, IAgencyInfoService agencyInfoService,
            IBiometricsService biometricsService)
            : base(logger, loginViewModel, globalPreferencesService, agencyInfoService, biometricsService)
        {
            LightDarkMode = lightDarkMode;
            _updateService = updateService;
        }

        /// <summary>
        /// Exposed only so the view can bind to it.
        /// </summary>
        public ILightDarkModeViewModel LightDarkMode { get; }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            FireAndForgetUpdateCheck();
        }

        private void FireAndForgetUpdateCheck()
        {
            // The returned task is dropped.
            _updateService.CheckStatusAsync();
        }
    }
}
