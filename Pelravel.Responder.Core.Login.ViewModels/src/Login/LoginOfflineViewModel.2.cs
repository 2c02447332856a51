/*
 * Offline PIN unlock screen that shows the stored user's name and blocks input while
 * authentication is locked. Lock info reaches UpdateLocking from two places: the manager query
 * made on each navigation, and the result of every unlock attempt. UpdateLocking only ever locks.
 * Locking clears the PIN, stores the unlock time and starts a one-second timer. Each tick
 * refreshes the countdown and releases the lock once that time has passed. Destroy disposes the
 * timer and nulls it, which turns the null-conditional Start and Stop calls into no-ops.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.Login
{
    public class LoginOfflineViewModel : BaseUpdateCheckingLoginViewModel
    {
        private readonly ILoginManager _loginManager;
        private readonly IIdentitySource _identitySource;
        /// <summary>
        /// Created in the constructor, started only by LockElements, stopped by UnlockElements, and
        /// null after Destroy.
        /// </summary>
        private System.Timers.Timer _unlockTimer;
        /// <summary>
        /// Null whenever input is not blocked.
        /// </summary>
        private DateTime? _unlockDate;
        private ActionCommand _forgotPinCommand;
        private string _pin;
        private bool _blockInput;
        public string Pin
        {
            get => _pin;
            set
            {
                // OnPinChanged runs only on a real change, which clears the manager's error as
                // soon as the user edits the PIN.
                if (SetProperty(ref _pin, value))
                {
                    OnPinChanged();
                }
            }
        }

        public string CountDown
        {
            get
            {
                var now = DateTime.Now;
                // Example: an unlock time of 10:05:30 read at 10:04:00 gives 1 min 30 s, shown as
                // "01:30". With no date, or a date already past, it shows "00:00".
                var timeRemaining = _unlockDate.HasValue && _unlockDate.Value > now ?
                    _unlockDate.Value - now :
                    TimeSpan.Zero;

                return string.Format(Resources.Login_BlockInput, timeRemaining.ToString(@"mm\:ss"));
            }
        }

        public bool BlockInput
        {
            get => _blockInput;
            private set => SetProperty(ref _blockInput, value);
        }

        /// <summary>
        /// Empty when there is no user; otherwise first and last name joined by one space.
        /// </summary>
        public string Username => _identitySource.User == null
            ? string.Empty
            : _identitySource.User.FirstName + " " + _identitySource.User.LastName;
        public ActionCommand ForgotPinCommand => _forgotPinCommand ?? (_forgotPinCommand = new ActionCommand(ForgotPin));

        public LoginOfflineViewModel(ILogger<LoginOfflineViewModel> logger, ILightDarkModeViewModel lightDarkMode, ILoginViewModelNavigationManager loginViewModel,
            ILoginManager loginManager, IIdentitySource identitySource, IUpdateService updateService, IGlobalPreferencesService globalPreferencesService,
            IAgencyInfoService agencyInfoService, IBiometricsService biometricsService)
            : base(logger, lightDarkMode, loginViewModel, updateService, globalPreferencesService, agencyInfoService, biometricsService)
        {
            _loginManager = loginManager;
            _identitySource = identitySource;

            // The interval is 1000 ms, so the countdown label refreshes about once a second.
            _unlockTimer = new System.Timers.Timer(1000);
            _unlockTimer.Elapsed += UnlockTimerOnElapsed;
        }

        public override async void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // Queried on every navigation so that a lock already in force shows as soon as the
            // screen opens.
            var lockInfo = await _loginManager.GetAuthenticationLockInfoAsync();
            UpdateLocking(lockInfo);
        }

        private void UnlockTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The strict comparison releases the lock on the first tick after the unlock time, not
            // at it.
            RaisePropertyChanged(nameof(CountDown));

            if (_unlockDate.HasValue && _unlockDate.Value < DateTime.Now)
            {
                UnlockElements();
            }
        }

        private void LockElements(DateTime expiryDateTime)
        {
            BlockInput = true;
            // Clearing the PIN also clears the manager error through OnPinChanged, but only when
            // the PIN was not already empty.
            Pin = string.Empty;
            // The unlock date is stored before the timer starts and before CountDown is raised, so
            // the first read already shows the remaining time.
            _unlockDate = expiryDateTime;

            _unlockTimer?.Start();
            RaisePropertyChanged(nameof(CountDown));
        }

        private void UnlockElements()
        {
            _unlockTimer?.Stop();
            // Removes the error message left from the attempt that caused the lock.
            LoginViewModelManager.StateManager.Error = null;
            BlockInput = false;
            _unlockDate = null;

            RaisePropertyChanged(nameof(CountDown));
        }

        private async void ForgotPin()
        {
            await LoginViewModelManager.ForgotPinAsync(BrowserType.Default);
        }
        private void OnPinChanged()
        {
            LoginViewModelManager.StateManager.Error = null;
        }

        public override async Task<LoginResult> Unlock(string pin)
        {
            // Every attempt's lock info is applied, so an attempt that triggers a lockout blocks
            // input at once.
            var result = await base.Unlock(pin);
            UpdateLocking(result.LockInfo);
            return result;
        }

        private void UpdateLocking(AuthenticationLockInfo authenticationLockInfo)
        {
            // Locks only when AccessLocked is true and an unlock date is present. Null info, or
            // info that is not locked, leaves the current state as it is; only the timer releases
            // a lock.
            if (authenticationLockInfo is { AccessLocked: true } && authenticationLockInfo.UnlockDate.HasValue)
            {
                LockElements(authenticationLockInfo.UnlockDate.Value);
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            // Nulling after Dispose keeps later Start or Stop calls from reaching a disposed
            // timer.
            _unlockTimer?.Dispose();
            _unlockTimer = null;
        }

    }
}
