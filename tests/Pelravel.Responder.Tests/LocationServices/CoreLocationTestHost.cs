/*
 * Assembles the location services on a real service provider for the GIS and location tests. The
 * constructor registers the location, identity, system and util components and supplies the
 * remaining inputs by hand. Requests to the location gateway pass through GisGateway, which
 * answers from a queue the test fills in order, and streaming traffic goes through FakeStream,
 * whose sent requests the tests read from a channel. SignInAsync and SignOutAsync reproduce the
 * order of storage loading, session start and session-aware notifications, and DistributeAsync
 * routes a server change to the processor that supports its type.
 */
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Channels;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Tests.Storage;
using Xunit;

namespace Pelravel.Responder.Tests.LocationServices;

/// <summary>
/// The core location part as the host registers it, over the device's location part (the demo
/// source gives the position), identity, system and the plain storage of StorageTestHost. What
/// other parts, Windows or the server hand in is replaced: the GIS gateway (a handler that records
/// each request body and gives the next reply), the agency spec, the streaming channel, the signed-in
/// user and the time of the last input.
/// </summary>
internal sealed class CoreLocationTestHost : IAsyncDisposable
{
    /// <summary>
    /// Each host gets its own temporary folder, which DisposeAsync deletes recursively.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-location-").FullName;
    private readonly StorageTestHost _storage;
    /// <summary>
    /// Global storage is loaded at most once per host, so a test can sign in again after signing
    /// out, while session storage is loaded on every sign-in.
    /// </summary>
    private bool _globalLoaded;

    public CoreLocationTestHost(GisSpec gis)
    {
        _storage = new StorageTestHost(_root, "None");
        // The base URL ends in a slash, so the client's relative paths land under /location/, as
        // the recorded path /location/v1/addresses/suggest in GisServiceTests shows.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Location:BaseUrl"] = "https://localhost:5001/location/",
        }).Build();
        // The spec root answers only its Gis getter, returning the spec the test passed in;
        // reading any other member throws NotSupportedException.
        var spec = Answers.Of<ISpecRoot>(("Gis", gis));

        // Each resolve of ILocationClient builds a new HttpClient over the same GisGateway, so
        // every request is recorded in one place. The base address comes from the one
        // IBaseAddressConfig for ILocationClient, and Single throws if there is none or more than
        // one.
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddLocationServicesInfrastructureComponents()
            .AddLocationServicesComponents()
            .AddSingleton(_storage.Services.GetRequiredService<IObjectDatabase>())
            .AddSingleton<IIdentitySource>(new SignedIn())
            .AddSingleton<IStreamingService>(Stream)
            .AddSingleton(Answers.Of<ISpecService>(("AvailableSpec", spec)))
            .AddSingleton(Answers.Of<IApplicationActivityMonitor>(("LastActiveTime", LastActive)))
            .AddTransient<ILocationClient>(provider => new LocationClient(new HttpClient(Gis)
            {
                BaseAddress = new Uri(provider.GetServices<IBaseAddressConfig>()
                    .Single(config => config.ClientType == typeof(ILocationClient)).GetBaseAddress(provider)),
            }))
            .AddServiceFactory<ILocationClient>();
        // The Windows geolocator's UI-thread dispatcher is a WPF service; no test starts that source.
        services.AddSingleton(sp => new WindowsLocationSource(sp.GetRequiredService<ILogger<WindowsLocationSource>>(),
            sp.GetRequiredService<ITimeProvider>(), null!));
        Services = services.BuildServiceProvider();
    }

    /// <summary>
    /// Handed to the activity monitor as the time of the last input, and returned unchanged on
    /// every read.
    /// </summary>
    public static readonly DateTime LastActive = new(2024, 5, 1, 8, 30, 0);

    public ServiceProvider Services { get; }
    /// <summary>
    /// Auto-property initializers run before the constructor body, so Gis and Stream already exist
    /// when the constructor registers them.
    /// </summary>
    public GisGateway Gis { get; } = new();
    public FakeStream Stream { get; } = new();
    /// <summary>
    /// Resolved from the provider on every access.
    /// </summary>
    public ISessionAwareNotifier Session => Services.GetRequiredService<ISessionAwareNotifier>();

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// Opens the user's storage and starts the session, then tells the session-aware components as
    /// sign-in does, with the demo source as the device's position.
    /// </summary>
    public async Task SignInAsync(bool loadProvisioning = false)
    {
        if (!_globalLoaded)
            await _storage.Manager.LoadGlobalStorageAsync();
        _globalLoaded = true;
        // The agency and user name here match those that SignedIn reports.
        await _storage.Manager.LoadSessionStorageAsync("agency", "alice");
        await Get<IUserSessionService>().StartSessionAsync();
        await Session.NotifyLoadAsync();
        // With provisioning, the provisioning-aware components are told and no source is set here;
        // otherwise the simulated demo source is chosen, so positions come from
        // IDemoLocationSource.
        if (loadProvisioning)
            await Session.NotifyLoadProvisioningAwareAsync(default);
        else
            await Get<ILocationService>().SetSourceAsync(LocationSourceType.SimulatedDemo);
        // Session-started is the last notification, after storage, session start, load and source
        // selection.
        Session.NotifySessionStarted();
    }

    public async Task SignOutAsync()
    {
        // Sign-out runs in reverse: components hear ending and ended before the session service
        // ends and the session storage unloads.
        Session.NotifySessionEnding();
        Session.NotifySessionEnded();
        await Get<IUserSessionService>().EndSessionAsync();
        await _storage.Manager.UnloadSessionStorageAsync();
    }

    /// <summary>
    /// Hands a change, as the server distributes it, to the processor registered for its type.
    /// </summary>
    public async Task DistributeAsync(string changeJson)
    {
        // Type!.Value throws if the change has no type, and Single requires exactly one registered
        // processor to support that type.
        var change = new Change(JsonConvert.DeserializeObject<ChangeDetails>(changeJson)!);
        await Services.GetServices<IDistributionChangeProcessor>()
            .Single(processor => processor.SupportedTypes.Contains(change.Details.Type!.Value))
            .ProcessChangesAsync([change], default);
        // The processor reports a failure on the change's Exception rather than by throwing, so
        // the test checks that property here.
        Assert.Null(change.Exception);
    }

    public async ValueTask DisposeAsync()
    {
        // The provider is disposed before the storage host, and the folder is deleted last.
        await Services.DisposeAsync();
        _storage.Dispose();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// The location gateway: records each request's path and body and answers with the next reply.
    /// </summary>
    internal sealed class GisGateway : HttpMessageHandler
    {
        /// <summary>
        /// Replies are given in the order they were queued; a request with no reply queued makes
        /// Dequeue throw InvalidOperationException.
        /// </summary>
        private readonly Queue<(HttpStatusCode Status, string Json)> _replies = new();

        public List<(string Path, string Body)> Received { get; } = new();

        /// <summary>
        /// Returns the gateway so replies can be chained, one per expected request.
        /// </summary>
        public GisGateway Reply(object body, HttpStatusCode status = HttpStatusCode.OK)
        {
            _replies.Enqueue((status, JsonConvert.SerializeObject(body)));
            return this;
        }

        /// <summary>
        /// Reads the body of the request at that index as T, where index 0 is the first request
        /// received.
        /// </summary>
        public T Sent<T>(int index) => JsonConvert.DeserializeObject<T>(Received[index].Body)!;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // A request without content is recorded with an empty body.
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            Received.Add((request.RequestUri!.AbsolutePath, body));
            var (status, json) = _replies.Dequeue();
            return new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>
    /// The streaming channel: the test sets its state and pushes responses; requests sent on it are
    /// queued for the test to read.
    /// </summary>
    internal sealed class FakeStream : IStreamingService
    {
        /// <summary>
        /// Each handler is stored wrapped in a type test, so a pushed response reaches only the
        /// handlers registered for its own type or one of its base types.
        /// </summary>
        private readonly List<Func<StreamingResponse, Task>> _handlers = new();
        private readonly Channel<StreamingRequest> _sent = Channel.CreateUnbounded<StreamingRequest>();

        public StreamingState State { get; private set; }
        public event EventHandler<StreamingState>? StreamingStateChanged;

        public void Change(StreamingState state)
        {
            State = state;
            StreamingStateChanged?.Invoke(this, state);
        }

        /// <summary>
        /// The cancellation token handed to handlers is always default.
        /// </summary>
        public void RegisterForResponse<T>(StreamingResponseHandler<T> responseHandler) where T : StreamingResponse =>
            _handlers.Add(response => response is T typed ? responseHandler(typed, default) : Task.CompletedTask);

        /// <summary>
        /// Calls every handler and completes when all the returned tasks complete.
        /// </summary>
        public Task PushAsync(StreamingResponse response) => Task.WhenAll(_handlers.Select(handler => handler(response)));

        /// <summary>
        /// The channel is unbounded, so writing never waits.
        /// </summary>
        public Task SendRequestAsync(StreamingRequest request, CancellationToken cancellationToken) =>
            _sent.Writer.WriteAsync(request, cancellationToken).AsTask();

        /// <summary>
        /// Waits up to ten seconds for the next sent request and casts it to LocationUpdateRequest,
        /// so any other request type fails with InvalidCastException.
        /// </summary>
        public async Task<LocationUpdateRequestPayload> NextUpdateAsync() =>
            ((LocationUpdateRequest)await _sent.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10))).Payload;

        /// <summary>
        /// Returns true when no unread request is in the channel after the delay; requests already
        /// taken by NextUpdateAsync do not count.
        /// </summary>
        public async Task<bool> NothingSentWithinAsync(TimeSpan time)
        {
            await Task.Delay(time);
            return !_sent.Reader.TryPeek(out _);
        }
    }

    /// <summary>
    /// Answers the named property getters of an interface that the code under test only reads.
    /// </summary>
    internal class Answers : DispatchProxy
    {
        /// <summary>
        /// Keyed by getter method name, which is "get_" plus the property name, because that is the
        /// method DispatchProxy receives for a property read.
        /// </summary>
        private Dictionary<string, object?> _values = new();

        public static T Of<T>(params (string Property, object? Value)[] values) where T : class
        {
            // DispatchProxy.Create builds a T that routes every call to Invoke, and the cast
            // reaches the Answers side of the proxy so its table can be filled.
            var proxy = Create<T, Answers>();
            ((Answers)(object)proxy)._values = values.ToDictionary(v => "get_" + v.Property, v => v.Value);
            return proxy;
        }

        /// <summary>
        /// Any member not listed, including setters and ordinary methods, throws
        /// NotSupportedException naming that member.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
            _values.TryGetValue(targetMethod!.Name, out var value) ? value : throw new NotSupportedException(targetMethod.Name);
    }

    /// <summary>
    /// A change that is never cancelled, with an open one-slot semaphore; the linked token it
    /// returns is simply the token passed in.
    /// </summary>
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

    /// <summary>
    /// Serves as both the identity source and the user, and LastOnlineAuthTime returns the current
    /// time on every read.
    /// </summary>
    private sealed class SignedIn : IIdentitySource, IUser
    {
        public IUser User => this;
        public DateTimeOffset LastOnlineAuthTime => DateTimeOffset.Now;
        public string Id => "1";
        public string Username => "alice";
        public string Role => "";
        public string Agency => "agency";
        public string LastName => "";
        public string FirstName => "";
        public string Email => "";
        public string Customer => "";
        public string MiddleName => "";
        public string Title => "";
        public string Suffix => "";
    }
}
