/*
 * Backs the offline PIN unlock screen. On navigation and after every unlock attempt it applies the
 * login manager's lock info: when access is locked with an unlock time, it clears the error and
 * exposes that time through UnlockDate. Typing into Pin clears the shared error. Forgot PIN goes
 * to the navigation manager with the Unspecified browser type, so the stored choice is used.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class LoginOfflineViewModel : BaseUpdateCheckingLoginViewModel
{
    private readonly ILoginManager _loginManager;
    private readonly IIdentitySource _identitySource;

    /// <summary>
    /// A non-null value means the screen is locked until that time; null means unlocked.
    /// </summary>
    private DateTime? _unlockDate;
    public DateTime? UnlockDate
    {
        get => _unlockDate;
        private set => SetProperty(ref _unlockDate, value);
    }

    private string? _pin;
    public string? Pin
    {
        get => _pin;
        set
        {
            // The shared error is cleared only when the PIN value actually changes, not when the
            // same value is assigned again.
            if (SetProperty(ref _pin, value))
            {
                OnPinChanged();
            }
        }
    }

    /// <summary>
    /// Empty when there is no current user; otherwise first and last name joined by a single space,
    /// e.g. "Ana" and "Ruiz" give "Ana Ruiz".
    /// </summary>
    public string Username => _identitySource.User == null ? string.Empty : _identitySource.User.FirstName + " " + _identitySource.User.LastName;

    private ActionCommand? _forgotPinCommand;
    public ActionCommand ForgotPinCommand =>
        _forgotPinCommand ??= new ActionCommand(ForgotPin);

    public LoginOfflineViewModel(
        ILogger<LoginOfflineViewModel> logger,
        IUiContext uiContext,
        ILightDarkModeViewModel lightDarkMode,
        ILoginViewModelNavigationManager loginViewModel,
        ILoginManager loginManager,
        IIdentitySource identitySource,
        IUpdateService updateService,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService)
        : base(logger, uiContext, lightDarkMode, loginViewModel, updateService, globalPreferencesService, agencyInfoService, biometricsService)
    {
        _loginManager = loginManager;
        _identitySource = identitySource;
    }

    public override async void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // Lock info is fetched after the base navigation work has run, so a lockout still in force
        // shows as soon as the screen opens.
        UpdateLocking(await _loginManager.GetAuthenticationLockInfoAsync());
    }

    public override async Task<LoginResult> Unlock(string pin)
    {
        var result = await base.Unlock(pin);

        // Lock state comes from the unlock result itself, so a failed attempt that triggers a
        // lockout takes effect immediately.
        UpdateLocking(result.LockInfo);

        return result;
    }

    /// <summary>
    /// Within this class, this is the only path that sets UnlockDate back to null; UpdateLocking
    /// never does.
    /// </summary>
    public void UnlockElements()
    {
        LoginViewModelManager.StateManager.Error = null;
        UnlockDate = null;
    }

    private void LockElements(DateTime expiryDateTime)
    {
        LoginViewModelManager.StateManager.Error = null;
        UnlockDate = expiryDateTime;
    }

    private async void ForgotPin()
    {
        await LoginViewModelManager.ForgotPinAsync(BrowserType.Unspecified);
    }

    private void OnPinChanged()
    {
        LoginViewModelManager.StateManager.Error = null;
    }

    /// <summary>
    /// This only ever locks. Null info, info that is not locked, or a lock with no unlock date all
    /// leave the current state as it is. For example, AccessLocked true with an UnlockDate calls
    /// LockElements with that date.
    /// </summary>
    private void UpdateLocking(AuthenticationLockInfo? authenticationLockInfo)
    {
        if (authenticationLockInfo != null)
        {
            if (authenticationLockInfo.AccessLocked && authenticationLockInfo.UnlockDate != null)
            {
                LockElements(authenticationLockInfo.UnlockDate.Value);
            }
        }
    }
}
