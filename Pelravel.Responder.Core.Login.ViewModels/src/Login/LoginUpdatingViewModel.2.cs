using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Biometrics.Services;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

/// <summary>
///     Represents the view model for the blocking update window.
/// </summary>
public class LoginUpdatingViewModel : BaseLoginViewModel
{
    /// <summary>
    ///     Creates an instance of the <see cref="LoginUpdatingViewModel"/>.
    /// </summary>
    /// <param name="logger">Logs control behavior.</param>
    /// <param name="loginViewModel">Manages login navigation operations.</param>
    /// <param name="appUpdateViewModel">Manages shutting down and updating operations.</param>
    /// <param name="globalPreferencesService">Used to read preferences service</param>
    /// <param name="agencyInfoService">Used to read agency info.</param>
    /// <param name="biometricsService">Used to get biometric availability.</param>
    public LoginUpdatingViewModel(
        ILogger<LoginUpdatingViewModel> logger,
        ILoginViewModelNavigationManager loginViewModel,
        IAppUpdateViewModel appUpdateViewModel,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService
    ) : base(logger, loginViewModel, globalPreferencesService, agencyInfoService, biometricsService)
    {
        AppUpdateViewModel = appUpdateViewModel;
    }

    /// <summary>
    ///     Gets the <see cref="IAppUpdateViewModel"/>.
    /// </summary>
    public IAppUpdateViewModel AppUpdateViewModel { get; }
}
