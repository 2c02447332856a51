/*
 * Base for the login screens: it turns user actions into commands that forward to the shared login
 * navigation manager. The browser preference is read once in the constructor and fixes which login
 * option is primary and which is secondary, along with the secondary button's label. Biometric
 * unlock is offered only when the agency allows it and the device reports biometrics as available;
 * a successful prompt hands off to the manager's hello unlock. Commands are built on first access
 * and cached. The navigation and teardown hooks are empty virtuals for subclasses to extend.
 */
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login
{
    public abstract class BaseLoginViewModel : LoggingBaseViewModel, INavigationAware, IDestructible
    {
        private readonly IAgencyInfoService _agencyInfoService;
        private readonly IBiometricsService _biometricsService;
        private ActionCommand<BrowserType> _loginCommand;
        private ActionCommand<string> _unlockCommand;
        private ActionCommand _logoutCommand;

        /// <summary>
        /// Set once from the global preference in the constructor, so a preference change while
        /// this instance is alive does not move the buttons.
        /// </summary>
        private readonly bool _internalPreferred;
        private ActionCommand _loginHelloCommand;

        protected BaseLoginViewModel(ILogger logger, ILoginViewModelNavigationManager loginViewModel, IGlobalPreferencesService globalPreferencesService,
            IAgencyInfoService agencyInfoService, IBiometricsService biometricsService)
            : base(logger)
        {
            LoginViewModelManager = loginViewModel;
            _agencyInfoService = agencyInfoService;
            // Example: a preference of Internal makes PrimaryLogin Internal, SecondaryLogin
            // External and SecondaryLoginText the external sign-in label. Any other value,
            // including Default, leaves this false, which makes External primary and Internal
            // secondary.
            _internalPreferred = globalPreferencesService.LoginBrowserType == BrowserType.Internal;
            _biometricsService = biometricsService;
        }

        public ILoginViewModelNavigationManager LoginViewModelManager { get; }

        /// <summary>
        /// PrimaryLogin and SecondaryLogin always return opposite values, so the two buttons never
        /// offer the same browser.
        /// </summary>
        public BrowserType PrimaryLogin => _internalPreferred ? BrowserType.Internal : BrowserType.External;

        public BrowserType SecondaryLogin => _internalPreferred ? BrowserType.External : BrowserType.Internal;

        /// <summary>
        /// Unlike SecondaryLoginText, this label stays the same whichever browser is preferred.
        /// </summary>
        public string PrimaryLoginText => Resources.Login_PinEntryUsername;

        public string SecondaryLoginText => _internalPreferred ? Resources.Login_SignInExternal : Resources.Login_SignInInline;
        /// <summary>
        /// Recomputed on each read from both services; no property change is raised here, so a
        /// binding sees a new value only when it reads again.
        /// </summary>
        public bool IsBiometricUnlockEnabled => _agencyInfoService.AllowsBiometricUnlock && _biometricsService.IsBiometricsAvailable;

        /// <summary>
        /// Each command is created on first get and then cached, so every binding shares one
        /// instance.
        /// </summary>
        public ActionCommand<BrowserType> LoginCommand =>
            _loginCommand ?? (_loginCommand = new ActionCommand<BrowserType>(usingBrowser => Login(usingBrowser)));

        public ActionCommand LoginHelloCommand => _loginHelloCommand ?? (_loginHelloCommand = new ActionCommand(LoginHello));

        /// <summary>
        /// Shows the biometric prompt and calls the manager's hello unlock only when verification
        /// returns true; a false result does nothing.
        /// </summary>
        private async void LoginHello()
        {
            var result = await _biometricsService.VerifyBiometricsAsync(Resources.Login_BiometricUnlockMessage);
            if (result)
            {
                await LoginViewModelManager.UnlockHelloAsync();
            }
        }

        public ActionCommand<string> UnlockCommand => _unlockCommand ?? (_unlockCommand = new ActionCommand<string>(pin => Unlock(pin)));

        public ActionCommand LogoutCommand => _logoutCommand ?? (_logoutCommand = new ActionCommand(() => Logout()));

        /// <summary>
        /// Returns true for every region and parameter set; subclasses may override.
        /// </summary>
        public virtual bool IsNavigationTarget(IRegion region, NavigationParameters p) => true;

        public virtual void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // intentionally empty method
        }

        public virtual void OnNavigatingFrom(IRegion region)
        {
            // intentionally empty method
        }

        /// <summary>
        /// Login, Unlock and Logout forward straight to the manager and are virtual so subclasses
        /// can act on the result; LoginOfflineViewModel overrides Unlock to apply lock info.
        /// </summary>
        public virtual Task<LoginResult> Login(BrowserType browserType) => LoginViewModelManager.LoginAsync(browserType);
        public virtual Task<LoginResult> Unlock(string pin) => LoginViewModelManager.UnlockAsync(pin);

        public virtual Task Logout() => LoginViewModelManager.LogoutAsync();

        /// <summary>
        /// Does nothing here; subclasses that hold resources override it and call base first.
        /// </summary>
        public virtual void Destroy()
        {
            // intentionally empty method
        }

    }
}
