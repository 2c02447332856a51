/*
 * Builds a ViewModelTestHost that registers the real component sets first, the fakes after them
 * and the test's configure callback last. The host's own properties feed the fakes: Calls gathers
 * what they record, Comms and CadStatus set the statuses they report, Camera answers the camera
 * HTTP client, and Filter and Refreshes follow every collection view handed out. Disposing the
 * host also disposes the camera.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Global.Context;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Status;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Tests.Camera;
using Pelravel.Responder.Tests.Comms;
using Pelravel.Responder.Tests.ViewModels;

namespace Pelravel.Responder.Tests.App;

/// <summary>
/// The app's view models as AddAppViewModelComponents, AddCameraViewModelComponents and
/// AddBoloViewModelComponents register them, with the preferences and login view models they hold
/// and the camera part, on the view-model infrastructure. The body camera is <see cref="Camera"/>.
/// What other parts, Windows or WPF hand in stands in a fake that adds each call to Calls: a
/// signed-in officer, the features, shortcuts, preferences, printers, the CAD status, the comms
/// status, the application and its updates, and a collection view that keeps its filter.
/// </summary>
internal sealed class AppViewModelTestHost : IDisposable
{
    private readonly ViewModelTestHost _host;

    /// <summary>
    /// Each feature pair names a member of the feature service fake and what it answers, and is
    /// passed on unchanged; with none given, that fake gets no answers.
    /// </summary>
    public AppViewModelTestHost(Action<IServiceCollection>? configure = null, params (string Member, object? Answer)[] features)
    {
        // Property initializers run before this constructor body, so Calls, Comms, CadStatus and
        // Camera already exist whenever the callback runs and reads them.
        _host = new ViewModelTestHost(services =>
        {
            // The container resolves the last registration of a service, so each fake here
            // replaces any registration the component methods above made for that interface. Comms
            // gets an explicit ICommsStatusManager type argument, since inference would register
            // it under CommsStatusSwitch. The CAD Status and GetDefaultView answers are functions,
            // so they follow the host's state at each call.
            services
                .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddJsonFile("appsettings.json").Build())
                .AddSystemInfrastructureComponents()
                .AddCommsInfrastructureComponents()
                .AddCameraServiceComponents()
                .AddPreferencesViewModelComponents()
                .AddLoginViewModelComponents()
                .AddAppViewModelComponents()
                .AddCameraViewModelComponents()
                .AddBoloViewModelComponents()
                .AddSingleton(Fake.Of<ILoginManager>(Calls, ("State", LoginState.LoggedIn)))
                .AddSingleton(Fake.Of<ILoginViewModelNavigationManager>(Calls))
                .AddSingleton(Fake.Of<IIdentitySource>(Calls, ("User", Fake.Of<IUser>(null, ("FirstName", "Dana"), ("LastName", "Reyes")))))
                .AddSingleton(Fake.Of<IAvailableAgenciesService>(Calls, ("CurrentAgencyName", "Pelravel County")))
                .AddSingleton(Fake.Of<IFeatureService>(Calls, features))
                .AddSingleton(Fake.Of<IFeatureShortcutService>(Calls, ("Shortcuts", new Dictionary<Shortcut, string>())))
                .AddSingleton(Fake.Of<IUserPreferencesService>(Calls, ("GetUserPreferences", Fake.Of<IPreferences>())))
                .AddSingleton(Fake.Of<IGlobalPreferencesService>(Calls))
                .AddSingleton(Fake.Of<IPrinterService>(Calls, ("GetInstalledPrinters", new List<string> { "Front desk" })))
                .AddSingleton(Fake.Of<IPrintService>(Calls))
                .AddSingleton(Fake.Of<ILightDarkModeService>(Calls))
                .AddSingleton(Fake.Of<ICadStatusService>(Calls, ("Status", (Func<object?[], object?>)(_ => CadStatus))))
                .AddSingleton<ICommsStatusManager>(Comms)
                .AddSingleton(Fake.Of<INetworkInfoService>(Calls))
                .AddSingleton<IConnectionChecker>(new CommsTestHost.FakeConnectionChecker())
                .AddSingleton(Fake.Of<ICommsStatusDisconnectInfoRepository>(Calls))
                .AddSingleton(Fake.Of<IFieldContext>(Calls))
                .AddSingleton(Fake.Of<ICadAvailabilityService>(Calls))
                .AddSingleton(Fake.Of<IHostEnvironment>(Calls, ("EnvironmentName", "Test")))
                .AddSingleton(Fake.Of<IAgencyInfoService>(Calls))
                .AddSingleton(Fake.Of<IApplicationInfo>(Calls, ("Version", "5.2"), ("PackageInfo", Fake.Of<IPackageInfo>())))
                .AddSingleton(Fake.Of<IUpdateService>(Calls, ("LastStatus", Fake.Of<IUpdateStatus>())))
                .AddSingleton(Fake.Of<IInactivityDetectionService>(Calls))
                .AddSingleton(Fake.Of<IMapRouteSimulationService>(Calls))
                .AddSingleton(Fake.Of<IUserTokensSource>(Calls))
                .AddSingleton(Fake.Of<ILocationService>(Calls, ("AvailableSources", new List<LocationSourceType>())))
                .AddSingleton(Fake.Of<IFactory<IDistributionClient>>(Calls))
                .AddSingleton(Fake.Of<ICollectionViewManager>(Calls, ("GetDefaultView", (Func<object?[], object?>)(args => View(args[0]!)))));
            // Every client built for the camera client sends its requests through the same Camera,
            // so the camera view models reach the fake rather than the network.
            services.AddHttpClient<ISyriRioG3Client, SyriRioG3Client>().ConfigurePrimaryHttpMessageHandler(() => Camera);
            // The callback runs after every registration above, so a test can replace any fake or
            // component with its own.
            configure?.Invoke(services);
        });
    }

    /// <summary>
    /// Shared by the fakes, so a test sees the calls made on all services in one list.
    /// </summary>
    public List<string> Calls { get; } = new();

    /// <summary>
    /// The same object is registered as ICommsStatusManager, so Set in a test reaches every service
    /// that resolved it.
    /// </summary>
    public CommsStatusSwitch Comms { get; } = new();

    /// <summary>
    /// Read each time the CAD status fake's Status is called, so a test can change it after the
    /// view models are built.
    /// </summary>
    public CadStatus CadStatus { get; set; }

    /// <summary>The body camera, answering the camera client as its primary handler.</summary>
    public FakeCamera Camera { get; } = new();

    public T Get<T>() where T : notnull => _host.Get<T>();

    /// <summary>
    /// The filter that the last collection view was given, and how often it was refreshed.
    /// </summary>
    public Predicate<object>? Filter { get; private set; }

    /// <summary>
    /// Counts Refresh calls on all views together, not per view.
    /// </summary>
    public int Refreshes { get; private set; }

    public void Dispose()
    {
        _host.Dispose();
        Camera.Dispose();
    }

    /// <summary>
    /// Each GetDefaultView call gets a new fake view over its source, with its own empty sort and
    /// live-filtering collections, but all views share the host's Filter and Refreshes: a predicate
    /// set on one view and two refreshes of it leave Filter holding that predicate and Refreshes at
    /// 2.
    /// </summary>
    private ICollectionView View(object source) => Fake.Of<ICollectionView>(Calls,
        ("SourceCollection", source),
        ("SortDescriptions", new ObservableCollection<SortDescription>()),
        ("LiveFilteringProperties", new ObservableCollection<string>()),
        ("Filter", (Func<object?[], object?>)(_ => Filter)),
        ("set_Filter", (Func<object?[], object?>)(args => Filter = (Predicate<object>?)args[0])),
        ("Refresh", (Func<object?[], object?>)(_ => Refreshes++)));

    /// <summary>
    /// The comms status that the comms part reports, switched by the test.
    /// </summary>
    internal sealed class CommsStatusSwitch : ICommsStatusManager
    {
        public CommsStatus Status { get; private set; } = CommsStatus.Connected;
        public DateTimeOffset? DisconnectedAt { get; private set; }
        public event EventHandler<CommsStatusChange>? StatusChanged;

        /// <summary>
        /// Raises StatusChanged even when nothing changes: Set(Connected) while connected sends a
        /// change from Connected to Connected. The old status is kept before the assignment so the
        /// event carries both; DisconnectedAt is stored but not sent.
        /// </summary>
        public void Set(CommsStatus status, DateTimeOffset? disconnectedAt = null)
        {
            var old = Status;
            (Status, DisconnectedAt) = (status, disconnectedAt);
            StatusChanged?.Invoke(this, new CommsStatusChange(old, status));
        }

        /// <summary>
        /// Outcomes and connection checks change nothing here, so the status moves only through
        /// Set.
        /// </summary>
        public void NotifyCommsOperationOutcome(CommsOperationOutcome outcome) { }
        public void CheckConnection() { }
    }
}
