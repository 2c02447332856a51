/*
 * Builds a dependency-injection container from the program's infrastructure and core mapping
 * registrations, with fakes for everything handed in from outside, so mapping tests can resolve
 * working services. The agency spec and the feature service are Answering proxies whose lambdas
 * read Gis and LayersEnabled on each call, so a test can change either after construction. The
 * typed map configuration client sends through ConfigService. A test constructs the host,
 * optionally calls StartAsync, resolves services with Get, and disposes it; disposal ends the
 * session only if StartAsync got past starting it.
 */
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.LocationServices.Provisioning;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Status;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Tests.Comms;

namespace Pelravel.Responder.Tests.Mapping;

/// <summary>
/// The mapping services as the host registers them, on the infrastructure parts they rest on. What
/// other parts, Windows or outside servers hand in is replaced: the map configuration service (a
/// scripted primary handler), the agency spec and features, the provisioned location source, the
/// network and the tokens.
/// </summary>
internal sealed class MappingTestHost : IAsyncDisposable
{
    public const string ConfigServiceUrl = "https://localhost:5001/uwm/";

    /// <summary>
    /// Set only after StartSessionAsync returns, so a failed start is never followed by
    /// EndSessionAsync on disposal.
    /// </summary>
    private bool _started;

    public MappingTestHost()
    {
        // Durations are ISO 8601 strings: PT1S is 1 second, PT2S is 2 seconds, PT30S is 30
        // seconds.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["UwmConfig:BaseUrl"] = ConfigServiceUrl,
            ["Routing:RoutingServiceUrl"] = "https://localhost:5001/routing/",
            ["Routing:Runner:Name"] = "Routing",
            ["Routing:Runner:RequireSessionStarted"] = "true",
            ["Routing:Runner:AbandonTasksAtSessionEnd"] = "true",
            ["Routing:Runner:InitialRetryInterval"] = "PT2S",
            ["Routing:Runner:MaxRetryInterval"] = "PT30S",
            ["CommsStatus:NetworkPollIntervalDuration"] = "PT30S",
            ["CommsStatus:ConnectivityPollBackoff:InitialIntervalDuration"] = "PT1S",
            ["WebSocket:Url"] = "wss://localhost:5001/ws",
        }).Build();
        // Only get_Gis is answered, and the lambda reads Gis at call time, so sources a test adds
        // to Gis.Routing.Sources later are what callers see. Any other ISpecRoot member throws
        // NotSupportedException.
        var spec = Answering.Create<ISpecRoot>(new() { ["get_Gis"] = () => Gis });
        // The fakes come after the infrastructure calls because, for a single-service resolve, the
        // last registration of a type wins over any earlier one.
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddLocationServicesInfrastructureComponents()
            .RegisterCoreMappingServicesInternal()
            .AddSingleton(Answering.Create<ISpecService>(new()
            {
                ["GetSpecAsync"] = () => Task.FromResult(spec),
                ["get_AvailableSpec"] = () => spec,
            }))
            .AddSingleton(Answering.Create<IFeatureService>(new()
            {
                ["IsUwmLayersEnabled"] = () => LayersEnabled,
                ["IsDemoToolsEnabled"] = () => true,
            }))
            .AddSingleton(Answering.Create<IPermissionService>(new()))
            .AddSingleton(Answering.Create<ILocationProvisioningService>(new()
            {
                ["get_ProvisionedSourceType"] = () => LocationSourceType.Os,
            }))
            .AddSingleton<INetworkInfoService>(new ConnectedNetwork())
            .AddSingleton<IConnectionChecker>(new CommsTestHost.FakeConnectionChecker())
            .AddSingleton<IUserTokensSource>(new Tokens())
            .AddSingleton<ICommsStatusDisconnectInfoRepository>(new CommsTestHost.MemoryDisconnectInfo());
        // The Windows geolocator's UI-thread dispatcher is a WPF service; no test starts that source.
        services.AddSingleton(sp => new WindowsLocationSource(sp.GetRequiredService<ILogger<WindowsLocationSource>>(),
            sp.GetRequiredService<ITimeProvider>(), null!));
        // The handler factory always returns the one ConfigService instance, so every request from
        // this typed client reaches that scripted server.
        services.AddHttpClient<IUwmConfigClient, UwmConfigClient>().ConfigurePrimaryHttpMessageHandler(() => ConfigService);
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }
    /// <summary>
    /// Property initializers run before the constructor body, so ConfigService and Gis exist before
    /// any registered lambda can read them.
    /// </summary>
    public CommsTestHost.ScriptedServer ConfigService { get; } = new();
    /// <summary>
    /// Read by the IsUwmLayersEnabled answer on every call, so setting it changes the answer at
    /// once.
    /// </summary>
    public bool LayersEnabled { get; set; } = true;

    /// <summary>
    /// Routing starts with an empty Sources list, which tests fill before or after starting the
    /// session.
    /// </summary>
    public GisSpec Gis { get; } = new()
    {
        MobileMapPackage = new MobileMapPackage(),
        Routing = new RoutingSpec { Sources = [] }
    };

    /// <summary>
    /// GetRequiredService throws InvalidOperationException for an unregistered type, so a missing
    /// registration fails the test at once.
    /// </summary>
    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// Starts the user session and takes the session-aware components through sign-in's loading.
    /// </summary>
    public async Task StartAsync()
    {
        await Get<IUserSessionService>().StartSessionAsync();
        _started = true;
        var notifier = Get<ISessionAwareNotifier>();
        // The three notifications run in this order, and the provisioning step is awaited before
        // loading is reported complete.
        await notifier.NotifyLoadProvisioningAwareAsync(CancellationToken.None);
        notifier.NotifyLoadingComplete();
        notifier.NotifySessionStarted();
    }

    /// <summary>
    /// Task.WaitAsync throws TimeoutException after 10 seconds without cancelling the awaited task,
    /// so a hung event fails the test instead of blocking it.
    /// </summary>
    public static async Task<T> WithinAsync<T>(Task<T> task) => await task.WaitAsync(TimeSpan.FromSeconds(10));

    public async ValueTask DisposeAsync()
    {
        // The session is ended before the provider is disposed, because ending it resolves
        // services that disposal would tear down.
        if (_started)
            await Get<IUserSessionService>().EndSessionAsync();
        await Services.DisposeAsync();
    }

    /// <summary>
    /// What another part hands in, answering only the members a test names.
    /// </summary>
    public class Answering : DispatchProxy
    {
        /// <summary>
        /// Keyed by member name only: overloads share one answer and arguments are ignored.
        /// Property getters are named get_ plus the property name.
        /// </summary>
        private Dictionary<string, Func<object?>> _answers = new();

        public static T Create<T>(Dictionary<string, Func<object?>> answers) where T : class
        {
            // DispatchProxy builds the proxy type; the answers are set after creation because
            // Create cannot pass constructor arguments.
            var proxy = Create<T, Answering>();
            ((Answering)(object)proxy)._answers = answers;
            return proxy;
        }

        /// <summary>
        /// A named member returns its lambda's result, which must fit that member's return type.
        /// Event accessors return null, so subscriptions are silently dropped. Any other member
        /// throws NotSupportedException naming it, so an IPermissionService created with no answers
        /// fails on every call except event accessors.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
            _answers.TryGetValue(targetMethod!.Name, out var answer) ? answer()
            : targetMethod.Name.StartsWith("add_") || targetMethod.Name.StartsWith("remove_") ? null
            : throw new NotSupportedException(targetMethod.Name);
    }

    /// <summary>
    /// Reports a LAN that is always connected and never raises ConnectionChanged. CurrentConnection
    /// returns the same object, so both interfaces describe one connection.
    /// </summary>
    private sealed class ConnectedNetwork : INetworkInfoService, INetworkConnectionInfo
    {
        public event EventHandler? ConnectionChanged { add { } remove { } }
        public INetworkConnectionInfo CurrentConnection => this;
        public NetworkConnectionType ConnectionType => NetworkConnectionType.Lan;
        public bool IsConnected => true;
        public int? SignalStrength => null;
    }

    /// <summary>
    /// Every call returns new fake tokens with the same value, and invalidation does nothing, so a
    /// refresh gets the same token again.
    /// </summary>
    private sealed class Tokens : IUserTokensSource
    {
        public Task<IUserTokens> GetTokens(CancellationToken cancellationToken) =>
            Task.FromResult<IUserTokens>(new CommsTestHost.FakeTokens("map-token"));

        public Task InvalidateTokensAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
