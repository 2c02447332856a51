/*
 * Backs the online sign-in screen and adds nothing beyond the update-checking base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class LoginOnlineViewModel : BaseUpdateCheckingLoginViewModel
{
    /// <summary>
    /// It only forwards its dependencies, so all commands, login choices and the update check on
    /// navigation come from the base classes.
    /// </summary>
    public LoginOnlineViewModel(
        ILogger<LoginOnlineViewModel> logger,
        IUiContext uiContext,
        ILightDarkModeViewModel lightDarkMode,
        ILoginViewModelNavigationManager loginViewModel,
        IUpdateService updateService,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService)
        : base(logger, uiContext, lightDarkMode, loginViewModel, updateService, globalPreferencesService, agencyInfoService, biometricsService)
    {
    }
}
