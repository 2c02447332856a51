/*
 * Backs the sign-in screen shown while an app update is in progress. It adds the app update view
 * model to the base sign-in members so the view can bind to the update's progress.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class LoginUpdatingViewModel : BaseLoginViewModel
{
    public LoginUpdatingViewModel(
        ILogger<LoginUpdatingViewModel> logger,
        IUiContext uiContext,
        ILoginViewModelNavigationManager loginViewModel,
        IAppUpdateViewModel appUpdateViewModel,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService)
        : base(logger, uiContext, loginViewModel, globalPreferencesService, agencyInfoService, biometricsService)
    {
        // The app update view model is registered as a singleton, so this screen shows the same
        // update state as the rest of the app.
        AppUpdateViewModel = appUpdateViewModel;
    }

    public IAppUpdateViewModel AppUpdateViewModel { get; }
}
