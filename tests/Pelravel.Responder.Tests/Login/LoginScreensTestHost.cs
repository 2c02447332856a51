/*
 * Wraps a PreferencesTestHost built in a temporary folder, adding the login and view-model
 * components and then, in the same callback, the objects the tests drive, so a single resolve from
 * Microsoft's container returns these later registrations. The login manager, session timer,
 * provisioning and update server are public properties a test drives directly, while the spec,
 * feature, biometrics and theme services are interface proxies that answer every call with a
 * default. The login manager's Calls list is shared with the update server, so one list shows the
 * order of shutdown, sign-ins and update. Current and IsLoginDialogOpen read what the navigation
 * and dialog services show.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Core.Login.UserProvisioning;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Tests.Preferences;

namespace Pelravel.Responder.Tests.Login;

/// <summary>
/// The sign-in screens as the host registers them: the login view models and the login part on the
/// preferences, storage and view-model infrastructure of PreferencesTestHost in a test folder, with
/// the main window's root region. Replaced is what other parts, Windows or outside servers hand in
/// or each test drives: the login manager and session timer, user provisioning, the signed-in
/// user, the agency spec and features, biometrics, the theme switch, the update server and the
/// main screen.
/// </summary>
internal sealed class LoginScreensTestHost : IAsyncDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("login-screens").FullName;
    private readonly PreferencesTestHost _host;

    public LoginScreensTestHost()
    {
        // Auto-property initializers run before the constructor body, so Manager.Calls already
        // exists here; Updates is set before the PreferencesTestHost is built so it is not null
        // when the registration callback reads it.
        Updates = new UpdateServerStandIn(Manager.Calls);
        _host = new PreferencesTestHost(_root, services =>
        {
            services.AddLoginComponents().AddPreferencesViewModelComponents().AddLoginViewModelComponents();
            services.AddSingleton<ILoginManager>(Manager);
            services.AddSingleton<ISessionTimerService>(Timer);
            services.AddSingleton<IUserProvisioningService>(Provisioning);
            services.AddSingleton<IIdentitySource>(new SignedInUser());
            services.AddSingleton<IUpdateService>(Updates);
            services.AddSingleton(Defaults<ISpecService>());
            services.AddSingleton(Defaults<IFeatureService>());
            services.AddSingleton(Defaults<IBiometricsService>());
            services.AddSingleton(Defaults<ILightDarkModeService>());
            services.AddTransient<IMainViewModel, MainScreen>();
        });
        // Added after the host is built, since the navigation service has to be resolved first;
        // the main and logging-out screens appear in this region.
        Get<INavigationService>().RegionCollection.AddRegionByName("RootRegion");
    }

    public LoginManagerStandIn Manager { get; } = new();
    public SessionTimerStandIn Timer { get; } = new();
    public ProvisioningStandIn Provisioning { get; } = new();
    public UpdateServerStandIn Updates { get; }

    public ILoginViewModelNavigationManager Navigation => Get<ILoginViewModelNavigationManager>();

    public T Get<T>() where T : notnull => _host.Get<T>();

    /// <summary>
    /// A region name that is not registered yields null rather than an exception.
    /// </summary>
    public IViewModel? Current(string region) =>
        Get<INavigationService>().RegionCollection.TryGetRegionByName(region, out var found) ? found!.Current : null;

    /// <summary>
    /// True while any open dialog is the login root view model, whatever screen it holds.
    /// </summary>
    public bool IsLoginDialogOpen =>
        Get<IDialogService>().Region.OpenDialogs.Any(dialog => dialog is Core.Login.ViewModels.Login.LoginRootViewModel);

    public async ValueTask DisposeAsync()
    {
        await _host.DisposeAsync();
        Directory.Delete(_root, true);
    }

    /// <summary>The login part's manager: its state and results are set by the test.</summary>
    internal sealed class LoginManagerStandIn : ILoginManager
    {
        /// <summary>
        /// Starts logged out with no PIN, which is why a test that shows the first screen without
        /// calling Move gets the online sign-in screen.
        /// </summary>
        public LoginState State { get; private set; } = LoginState.LoggedOutPinUnavailable;
        public event EventHandler<LoginStateEventArgs>? StateChanged;
        public bool RestartRequired { get; set; }
        /// <summary>
        /// Result of every PIN, offline and Hello call, and the source of the lock info; tests set
        /// it before calling Unlock.
        /// </summary>
        public LoginResult Unlocked { get; set; } = LoginResult.CreateSuccess();
        /// <summary>
        /// Records online and forgotten-PIN sign-ins with their browser type, plus logout and
        /// shutdown; other calls leave no record.
        /// </summary>
        public List<string> Calls { get; } = new();

        /// <summary>
        /// State is set before StateChanged is raised, and the event runs synchronously, so
        /// listeners see the new state and a test can assert right after Move returns.
        /// </summary>
        public void Move(LoginState state)
        {
            State = state;
            StateChanged?.Invoke(this, new LoginStateEventArgs { State = state });
        }

        public Task<LoginState> SetLoggedOutStateAsync() => Task.FromResult(State);
        public Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync() => Task.FromResult(Unlocked.LockInfo);
        public Task<LoginResult> AuthenticatePinAsync(string pin) => Task.FromResult(Unlocked);
        public Task<LoginResult> LoginOfflineAsync(string pin) => Task.FromResult(Unlocked);
        public Task<LoginResult> LoginOnlineAsync(BrowserType browserType) => Called(LoginResult.CreateSuccess(), $"online {browserType}");
        public Task<LoginResult> LoginOfflineHelloAsync() => Task.FromResult(Unlocked);
        public Task<LoginResult> ReAuthenticateAsync(BrowserType browserType) => Task.FromResult(LoginResult.CreateSuccess());
        public Task<LoginResult> ForgottenPinLoginAsync(BrowserType browserType) => Called(LoginResult.CreateSuccess(), $"forgotten {browserType}");
        public Task<LoginResult> ChangeAgencyAsync(string agencyId) => Task.FromResult(LoginResult.CreateSuccess());
        public Task<LogoutResult> LogoutAsync() => Called(LogoutResult.Success, "logout");
        /// <summary>
        /// Called returns a Task&lt;int&gt; here, which passes as the plain Task that ShutdownAsync
        /// declares.
        /// </summary>
        public Task ShutdownAsync() => Called(0, "shutdown");

        private Task<T> Called<T>(T result, string call)
        {
            Calls.Add(call);
            return Task.FromResult(result);
        }
    }

    /// <summary>The login part's session timer: the test sets and announces its status.</summary>
    internal sealed class SessionTimerStandIn : ISessionTimerService
    {
        public event EventHandler<SessionTimerStatus>? SessionTimerStatusChanged;
        public SessionTimerStatus CurrentStatus { get; private set; }

        /// <summary>
        /// The status is stored before the event, so a handler reading CurrentStatus sees the
        /// announced value.
        /// </summary>
        public void Announce(SessionTimerStatus status)
        {
            CurrentStatus = status;
            SessionTimerStatusChanged?.Invoke(this, status);
        }
    }

    /// <summary>The login part's user provisioning: keeps the PINs it is given.</summary>
    internal sealed class ProvisioningStandIn : IUserProvisioningService
    {
        public List<string> Pins { get; } = new();
        /// <summary>
        /// True once any PIN has been given; the list keeps PINs in order, duplicates included.
        /// </summary>
        public Task<bool> IsPinProvisionedAsync() => Task.FromResult(Pins.Count > 0);

        public Task<bool> ProvisionPinAsync(string pin)
        {
            Pins.Add(pin);
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// The update server behind the application info part's update service; an update is noted
    /// among the login manager's calls, so their order shows.
    /// </summary>
    internal sealed class UpdateServerStandIn(List<string> calls) : IUpdateService, IUpdateStatus
    {
        public event EventHandler<IUpdateStatus>? LastStatusUpdated;
        /// <summary>
        /// Subscriptions are dropped, so these events never fire, matching IsChecking and
        /// IsUpdating that stay false.
        /// </summary>
        public event EventHandler<bool>? IsCheckingChanged { add { } remove { } }
        public event EventHandler<bool>? IsUpdatingChanged { add { } remove { } }

        /// <summary>
        /// The service is its own status object, so LastStatus always reflects the latest Report.
        /// </summary>
        public IUpdateStatus LastStatus => this;
        public bool IsChecking => false;
        public bool IsUpdating => false;
        public Uri AppInstallerUri => new("https://localhost:5001/app.appinstaller");
        public UpdateAvailability Availability => default;
        public bool UpdateAvailable { get; private set; }
        public DateTime? CheckStartTime => null;
        public DateTime? CheckEndTime => null;
        /// <summary>
        /// Null until Report passes an error; the null-forgiving operator only silences the
        /// non-nullable declaration.
        /// </summary>
        public Exception Error { get; private set; } = null!;
        public bool HasError => Error is not null;
        public bool IsOffline => false;

        /// <summary>
        /// Sets both values, then raises LastStatusUpdated with this object as both sender and
        /// status; Report(true) with no error clears an earlier error.
        /// </summary>
        public void Report(bool updateAvailable, Exception? error = null)
        {
            UpdateAvailable = updateAvailable;
            Error = error!;
            LastStatusUpdated?.Invoke(this, this);
        }

        public Task<IUpdateStatus> CheckStatusAsync() => Task.FromResult<IUpdateStatus>(this);

        /// <summary>
        /// Adds "update" to the shared list, reports 40 percent once and succeeds, without looking
        /// at restart.
        /// </summary>
        public Task<bool> TryUpdateAsync(Action<int> updatePercentage, bool restart = true)
        {
            calls.Add("update");
            updatePercentage(40);
            return Task.FromResult(true);
        }
    }

    private sealed class SignedInUser : IIdentitySource
    {
        /// <summary>
        /// The screens in LoginScreensTests show "Jo Doe" and "Not Jo Doe?" for this user.
        /// </summary>
        public IUser User { get; } = new User { Id = "jdoe", Username = "jdoe", FirstName = "Jo", LastName = "Doe", Agency = "north" };
        public DateTimeOffset LastOnlineAuthTime => DateTimeOffset.Now;
    }

    /// <summary>
    /// An empty view model, enough for the LoggedIn state to place something of type IMainViewModel
    /// in the root region.
    /// </summary>
    private sealed class MainScreen : BaseViewModel, IMainViewModel;

    /// <summary>A service of another part that these tests only need to answer with nothing.</summary>
    private static T Defaults<T>() where T : class => DispatchProxy.Create<T, DefaultsProxy>();

    /// <summary>
    /// Not sealed and with a parameterless constructor, as DispatchProxy.Create requires of its
    /// proxy type; the T it is created for must be an interface.
    /// </summary>
    public class DefaultsProxy : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            // Void returns null and Task a completed task; a value type comes back zeroed, for
            // example false, 0 or an enum's zero value, and every other reference type, Task<T>
            // included, comes back null.
            var type = targetMethod!.ReturnType;
            if (type == typeof(void))
                return null;
            if (type == typeof(Task))
                return Task.CompletedTask;
            return type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : null;
        }
    }
}
