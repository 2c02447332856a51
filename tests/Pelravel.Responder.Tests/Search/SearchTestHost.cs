using System.Collections.Concurrent;
using System.Net;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Internal.Spec;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.PendingTask;
using Pelravel.Responder.Tests.Storage;
using Xunit;

namespace Pelravel.Responder.Tests.Search;

/// <summary>
/// The search services as AddSearchServiceComponents registers them, over the form engine, the
/// system, identity and pending-task parts and the storage of StorageTestHost in a folder that
/// outlives the host, so that a second host over it sees what the first stored. What other parts,
/// Windows or the server hand in is replaced: the search and login gateways (one handler that
/// records each request and gives the next reply for its path), the agency spec (read from the
/// test's JSON as the configuration part reads it), the features and permissions (the state
/// destination needs state link sign-in, of the type given), the device, the signed-in user, code
/// tables, the current CAD incident, the RMS entity search, the comms status and the WPF dispatcher
/// of the foreground timers. Configure adds what a test runs on top of them, such as the screens.
/// </summary>
internal sealed class SearchTestHost : IAsyncDisposable
{
    public const string DeviceId = "device-1";
    public const string UserId = "officer-1";

    private readonly StorageTestHost _storage;

    public SearchTestHost(string root, SearchGateway gateway, StateLinkAuthenticationType stateLink = StateLinkAuthenticationType.Password,
        Action<IServiceCollection>? configure = null)
    {
        Gateway = gateway;
        _storage = new StorageTestHost(root, "None");
        var spec = new SpecRoot(JsonConvert.DeserializeObject<SpecDto>(SearchSpecJson.Spec, NewtonsoftSerializerSettings.DefaultSettings())!);
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["EntitySearch:RmsSearchRunner:Name"] = "RmsSearch",
            ["Search:BaseUrl"] = "https://localhost:5001/search/",
            ["Search:DownloadResultReference:Name"] = "DownloadSearchResultReference",
            ["Search:DownloadResultReference:RequireSessionStarted"] = "true",
            ["Search:StateLinkAuthenticationCheckRunner:Name"] = "StateLinkAuthenticationCheck",
            ["Search:StateLinkAuthenticationCheckRunner:RequireSessionStarted"] = "true",
            ["Search:StateLinkAuthenticationCheckRunner:RetryInterval"] = "PT0.1S",
        }).Build();
        var user = Fake.Of<IUser>(null, ("Id", UserId));
        var identity = Fake.Of<IIdentitySource>(null, ("User", user));
        var queries = Fake.Of<IQueryPermissions>(null,
            ("GetPermittedCqRequestTypes", (Func<object?[], object?>)(args => ((Core.Configuration.Models.Product.SearchableCollections.OneSearch.CQSearchDestination)args[0]!).RequestTypes)),
            ("HasAnyStateLinkAuthenticatedDestinations", true),
            ("GetStateLinkAuthenticationInfo", Fake.Of<IStateLinkAuthenticationInfo>(null, ("Type", stateLink), ("InterfaceName", "DOL"))));

        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddDataModelComponents()
            .AddSearchServiceComponents()
            .AddSingleton(_storage.Services.GetRequiredService<Infrastructure.Storage.Database.IObjectDatabase>())
            .AddSingleton<ICommsStatusManager>(Comms)
            .AddSingleton<INetworkInfoService>(Comms)
            .AddSingleton(identity)
            .AddSingleton(new Lazy<IIdentitySource>(() => identity))
            .AddSingleton(Fake.Of<ISpecService>(null, ("AvailableSpec", spec), ("GetSpecAsync", Task.FromResult<ISpecRoot>(spec))))
            .AddSingleton(Fake.Of<IFeatureService>(null,
                ("RequiresStateLinkAuthentication", (Func<object?[], object?>)(args => (string)args[0]! == "state"))))
            .AddSingleton(Fake.Of<IPermissionService>(null, ("QueryPermissions", queries)))
            .AddSingleton(Fake.Of<IDeviceService>(null, ("DeviceInfo", Fake.Of<IDevice>(null, ("Id", DeviceId)))))
            .AddSingleton(Fake.Of<IAppInstallInfoService>())
            .AddSingleton(Fake.Of<ICodeTableService>())
            .AddSingleton(Fake.Of<ICadAvailabilityService>())
            .AddSingleton(Fake.Of<IEntitySearchService>())
            .AddTransient<ISearchClient>(provider => new SearchClient(new HttpClient(Gateway)
            {
                BaseAddress = new Uri(provider.GetServices<IBaseAddressConfig>()
                    .Single(config => config.ClientType == typeof(ISearchClient)).GetBaseAddress(provider)),
            }))
            .AddServiceFactory<ISearchClient>()
            .Replace(ServiceDescriptor.Singleton<ITimeProvider>(new NoDispatcherTimeProvider()))
            .AddTransient<ILoginClient>(_ => new LoginClient(new HttpClient(Gateway) { BaseAddress = new Uri("https://localhost:5001/") }));
        configure?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }
    public SearchGateway Gateway { get; }
    public PendingTaskTestHost.CommsSwitch Comms { get; } = new();

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// Opens the user's storage and starts the session, then tells the session-aware components as
    /// sign-in does.
    /// </summary>
    public async Task SignInAsync()
    {
        await _storage.Manager.LoadGlobalStorageAsync();
        await _storage.Manager.LoadSessionStorageAsync("agency", "alice");
        await Get<IUserSessionService>().StartSessionAsync();
        var session = Get<ISessionAwareNotifier>();
        await session.NotifyLoadAsync();
        await session.NotifyLoadProvisioningAwareAsync(default);
        session.NotifyLoadingComplete();
        session.NotifySessionStarted();
    }

    /// <summary>
    /// Hands a change, as the server distributes it, to the processor registered for its type.
    /// </summary>
    public async Task DistributeAsync(string changeJson)
    {
        var change = new Change(JsonConvert.DeserializeObject<ChangeDetails>(changeJson)!);
        await Services.GetServices<IDistributionChangeProcessor>()
            .Single(processor => processor.SupportedTypes.Contains(change.Details.Type!.Value))
            .ProcessChangesAsync([change], default);
        Assert.Null(change.Exception);
    }

    public static async Task<T> WithinAsync<T>(Task<T> task) => await task.WaitAsync(TimeSpan.FromSeconds(10));

    public async ValueTask DisposeAsync()
    {
        Get<ISessionAwareNotifier>().NotifySessionEnding();
        await Get<IUserSessionService>().EndSessionAsync();
        await _storage.Manager.UnloadSessionStorageAsync();
        await Services.DisposeAsync();
        _storage.Dispose();
    }

    /// <summary>
    /// The search and login gateways: records each request's method, path and body and answers
    /// with the next reply queued for that path, or with the one reply set to repeat.
    /// </summary>
    internal sealed class SearchGateway : HttpMessageHandler
    {
        private readonly Dictionary<string, Queue<(HttpStatusCode, string)>> _replies = new();

        public ConcurrentQueue<(string Method, string Path, string Body)> Received { get; } = new();

        public SearchGateway Reply(string path, object body, HttpStatusCode status = HttpStatusCode.OK)
        {
            if (!_replies.TryGetValue(path, out var queue))
                _replies[path] = queue = new Queue<(HttpStatusCode, string)>();
            queue.Enqueue((status, body as string ?? JsonConvert.SerializeObject(body, NewtonsoftSerializerSettings.DefaultSettings())));
            return this;
        }

        public JObject Sent(string path) => JObject.Parse(Received.Last(r => r.Path == path).Body);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            var path = request.RequestUri!.AbsolutePath;
            Received.Enqueue((request.Method.Method, path, body));
            var queue = _replies[path];
            var (status, json) = queue.Count > 1 ? queue.Dequeue() : queue.Peek();
            return new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>The clock of the program, whose foreground timers (a WPF dispatcher's) run on the thread pool.</summary>
    private sealed class NoDispatcherTimeProvider : ITimeProvider
    {
        private static readonly TimeProvider s_system = TimeProvider.System;
        public TimeZoneInfo LocalTimeZone => s_system.LocalTimeZone;
        public long TimestampFrequency => s_system.TimestampFrequency;
        public DateTimeOffset GetLocalNow() => s_system.GetLocalNow();
        public DateTimeOffset GetUtcNow() => s_system.GetUtcNow();
        public long GetTimestamp() => s_system.GetTimestamp();
        public TimeSpan GetElapsedTime(long startingTimestamp) => s_system.GetElapsedTime(startingTimestamp);
        public TimeSpan GetElapsedTime(long startingTimestamp, long endingTimestamp) => s_system.GetElapsedTime(startingTimestamp, endingTimestamp);
        public ITimer CreateTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period) =>
            s_system.CreateTimer(callback, state, dueTime, period);
        public ITimer CreateForegroundTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period, TimerPriority timerPriority = TimerPriority.Low) =>
            s_system.CreateTimer(callback, state, dueTime, period);
        public Task Delay(TimeSpan duration, CancellationToken cancellationToken) => Task.Delay(duration, s_system, cancellationToken);
        public Task<T> WaitAsync<T>(Task<T> task, TimeSpan timeout) => task.WaitAsync(timeout);
    }

    private sealed class Change(ChangeDetails details) : IDistributionChange
    {
        public bool IsCancelled => false;
        public CancellationToken CancellationToken => default;
        public ChangeDetails Details => details;
        public SemaphoreSlim ChangeSemaphore { get; } = new(1, 1);
        public Exception? Exception { get; set; }
        public bool Retryable { get; set; }
        public CancellationToken GetLinkedCancellationToken(CancellationToken cancellationToken) => cancellationToken;
    }
}
