/*
 * Online login screen. It adds no members of its own, so its login commands, browser ordering,
 * biometric gating and update check on navigation all come from BaseUpdateCheckingLoginViewModel.
 */
using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;

namespace Pelravel.Responder.Core.Login.ViewModels.Login
{
    public class LoginOnlineViewModel : BaseUpdateCheckingLoginViewModel
    {
        /// <summary>
        /// Passes every dependency unchanged to the base constructor.
        /// </summary>
        public LoginOnlineViewModel(ILogger<LoginOnlineViewModel> logger, ILightDarkModeViewModel lightDarkMode,
            ILoginViewModelNavigationManager loginViewModel, IUpdateService updateService, IGlobalPreferencesService globalPreferencesService,
            IAgencyInfoService agencyInfoService, IBiometricsService biometricsService)
            : base(logger, lightDarkMode, loginViewModel, updateService, globalPreferencesService, agencyInfoService, biometricsService)
        {
        }
    }
}
