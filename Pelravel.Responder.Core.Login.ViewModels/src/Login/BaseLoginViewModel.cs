/*
 * Provides the shared base for the sign-in screens. It works out which sign-in browser is offered
 * first from a global preference and exposes lazily created commands for sign-in, biometric
 * unlock, PIN unlock and logout. Every command forwards to the shared navigation manager. The
 * sign-in and unlock commands are enabled only while the manager's state allows signing in, and
 * they are re-checked each time the screen is navigated to.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public abstract class BaseLoginViewModel : BaseLoggingViewModel, INavigationAware, IDestructible
{
    private readonly IAgencyInfoService _agencyInfoService;
    private readonly IBiometricsService _biometricsService;

    private ActionCommand<BrowserType>? _loginCommand;
    private ActionCommandBase? _loginHelloCommand;
    private ActionCommand<string>? _unlockCommand;
    private ActionCommand? _logoutCommand;

    /// <summary>
    /// Read once in the constructor, so a later change to the preference does not affect an
    /// instance that already exists.
    /// </summary>
    private readonly bool _internalPreferred;

    protected BaseLoginViewModel(
        ILogger<BaseLoginViewModel> logger,
        IUiContext uiContext,
        ILoginViewModelNavigationManager loginViewModel,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService) : base(logger, uiContext)
    {
        LoginViewModelManager = loginViewModel;
        _agencyInfoService = agencyInfoService;
        _internalPreferred = globalPreferencesService.LoginBrowserType == BrowserType.Internal;
        _biometricsService = biometricsService;
    }

    public ILoginViewModelNavigationManager LoginViewModelManager { get; }

    /// <summary>
    /// Primary and secondary are always opposite choices: with the preference set to Internal,
    /// primary is Internal and secondary is External; any other preference gives External then
    /// Internal.
    /// </summary>
    public BrowserType PrimaryLogin => _internalPreferred ? BrowserType.Internal : BrowserType.External;

    public BrowserType SecondaryLogin => _internalPreferred ? BrowserType.External : BrowserType.Internal;

    public string PrimaryLoginText => Resources.Login_PinEntryUsername;

    public string SecondaryLoginText => _internalPreferred ? Resources.Login_SignInExternal : Resources.Login_SignInInline;

    /// <summary>
    /// Biometric unlock is offered only when the agency allows it and the device reports biometrics
    /// available; if either is false, it is hidden.
    /// </summary>
    public bool IsBiometricUnlockEnabled => _agencyInfoService.AllowsBiometricUnlock && _biometricsService.IsBiometricsAvailable;

    /// <summary>
    /// The command is built on first access and cached. The Login task is discarded, so executing
    /// the command does not wait for or inspect the LoginResult.
    /// </summary>
    public ActionCommand<BrowserType> LoginCommand =>
        _loginCommand ??= new ActionCommand<BrowserType>(
            usingBrowser => _ = Login(usingBrowser), 
            _ => CanLogIn());

    /// <summary>
    /// Built through the base class's CreateCommand, tagged with the AttemptAuthHello user action,
    /// and gated by the same CanLogIn check as the other sign-in commands.
    /// </summary>
    public ICommand LoginHelloCommand =>
        _loginHelloCommand ??= CreateCommand(UserAction.AttemptAuthHello, LoginHello, CanLogIn);

    public ActionCommand<string> UnlockCommand =>
        _unlockCommand ??= new ActionCommand<string>(pin => _ = Unlock(pin), _ => CanLogIn());

    /// <summary>
    /// Logout has no can-execute predicate, so it stays enabled whatever the sign-in state is.
    /// </summary>
    public ActionCommand LogoutCommand =>
        _logoutCommand ??= new ActionCommand(() => _ = Logout());

    /// <summary>
    /// The shared gate for sign-in, biometric and unlock commands, read from the state manager that
    /// the navigation manager owns.
    /// </summary>
    private bool CanLogIn()
        => LoginViewModelManager.StateManager.CanLogIn;

    public virtual bool IsNavigationTarget(IRegion region, NavigationParameters p)
        => true;

    /// <summary>
    /// Only commands that have already been created are refreshed; the null-conditional calls skip
    /// ones never accessed. This lets CanLogIn changes made while the screen was away take effect
    /// when it returns.
    /// </summary>
    public virtual void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        _loginCommand?.RaiseCanExecuteChanged();
        _unlockCommand?.RaiseCanExecuteChanged();

        _loginHelloCommand?.RaiseCanExecuteChanged();
    }

    public virtual void OnNavigatingFrom(IRegion region)
    {
    }

    public virtual Task<LoginResult> Login(BrowserType browserType) =>
        LoginViewModelManager.LoginAsync(browserType);

    /// <summary>
    /// Unlocks only when biometric verification returns true; a false result leaves the screen as
    /// it was.
    /// </summary>
    private async void LoginHello()
    {
        var verified = await _biometricsService.VerifyBiometricsAsync(Resources.Login_BiometricUnlockMessage);

        if (verified)
        {
            await LoginViewModelManager.UnlockHelloAsync();
        }
    }

    /// <summary>
    /// Virtual so a screen can act on the returned result; the offline screen reads its LockInfo
    /// after calling this.
    /// </summary>
    public virtual Task<LoginResult> Unlock(string pin) =>
        LoginViewModelManager.UnlockAsync(pin);

    public virtual Task Logout() =>
        LoginViewModelManager.LogoutAsync();

    public virtual void Destroy()
    {
    }
}
