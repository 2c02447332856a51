using System.Collections.Concurrent;
using System.Net;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.Storage;
using Xunit;

namespace Pelravel.Responder.Tests.Cad;

/// <summary>
/// The CAD services as AddCadServiceComponents registers them, over the form engine, the system,
/// identity and pending-task parts and the storage of StorageTestHost. What other parts, Windows or
/// the CAD server hand in is replaced: the CAD gateway (a handler that records each request and
/// answers it from the replies set for its method and path), the streaming channel (the test
/// pushes the server's event changes to the handlers the services register), the code tables (the
/// trusted agency of the signed-in user, with its customer id, and the unit statuses), the
/// features, the signed-in user and device, the comms status, preferences, location, evidence, and
/// the forms, searches and notes that the incident folders file.
/// </summary>
internal sealed class CadTestHost : IAsyncDisposable
{
    public const string CustomerId = "customer-1";
    public const string DeviceId = "device-1";

    private readonly StorageTestHost _storage;

    public CadTestHost(string root)
    {
        _storage = new StorageTestHost(root, "None");
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["EntitySearch:RmsSearchRunner:Name"] = "RmsSearch",
            ["Cad:BaseUrl"] = "https://localhost:5001/cad/",
            ["Cad:SubscriptionRunner:Name"] = "CadSubscription",
            ["Cad:SubscriptionRunner:RequireSessionStarted"] = "true",
            ["Cad:SubscriptionRunner:AbandonTasksAtSessionEnd"] = "true",
        }).Build();
        var identity = Fake.Of<IIdentitySource>(null, ("User", Fake.Of<IUser>(null, ("Agency", "North"), ("Username", "alice"), ("Id", "alice"))));
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddDataModelComponents()
            .AddCadServiceComponents()
            .AddSingleton(_storage.Services.GetRequiredService<Infrastructure.Storage.Database.IObjectDatabase>())
            .AddSingleton(identity)
            .AddSingleton(new Lazy<IIdentitySource>(() => identity))
            .AddSingleton(Fake.Of<IDeviceService>(null, ("DeviceInfo", Fake.Of<IDevice>(null, ("Id", DeviceId)))))
            .AddSingleton(Fake.Of<ICodeTableService>(null,
                ("GetCodeTable", (Func<object?[], object?>)(args => CodeTables.GetValueOrDefault((string)args[0]!))),
                ("GetCodeTableAsync", (Func<object?[], object?>)(args => Task.FromResult(CodeTables.GetValueOrDefault((string)args[0]!))))))
            .AddSingleton(Fake.Of<IFeatureService>(null, ("IsCadOperationAvailable", true)))
            .AddSingleton(Fake.Of<ISpecService>())
            .AddSingleton(Fake.Of<IPermissionService>())
            .AddSingleton(Fake.Of<IUserPreferencesService>(null, ("GetMonitorAreas", new List<string>())))
            .AddSingleton(Fake.Of<ICommsStatusManager>())
            .AddSingleton(Fake.Of<INetworkInfoService>())
            .AddSingleton(Fake.Of<IEvidenceService>())
            .AddSingleton(Fake.Of<ILocationService>())
            .AddSingleton(Fake.Of<IGisService>())
            .AddSingleton(Fake.Of<ICultureService>())
            .AddSingleton(Fake.Of<ISearchService>())
            .AddSingleton(Fake.Of<INotesService>())
            .AddSingleton<IStreamingResponseRegister>(Streaming)
            .AddSingleton(Fake.Of<IStreamingService>())
            .AddTransient<ICadClient>(provider => new CadClient(new HttpClient(Gateway)
            {
                BaseAddress = new Uri(provider.GetServices<IBaseAddressConfig>()
                    .Single(config => config.ClientType == typeof(ICadClient)).GetBaseAddress(provider)),
            }))
            .AddServiceFactory<ICadClient>();
        // The forms that the incident folders file belong to the records part, which this host
        // leaves out; the folder service is handed a stand-in for their store.
        var formRepository = typeof(Pelravel.Responder.App.Services.Internal.Cad.Services.CadService).Assembly
            .GetType("Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository.IFormRepository");
        if (formRepository != null)
            services.AddSingleton(formRepository, typeof(Fake).GetMethod(nameof(Fake.Of))!.MakeGenericMethod(formRepository)
                .Invoke(null, [null, Array.Empty<(string, object?)>()])!);
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }
    public CadGateway Gateway { get; } = new();
    public StreamingChannel Streaming { get; } = new();

    /// <summary>
    /// The code tables of the signed-in agency: North, whose customer id the CAD calls send, and
    /// the unit statuses its units can take.
    /// </summary>
    public Dictionary<string, CodeTable> CodeTables { get; } = new()
    {
        ["cad.trustedAgencies"] = new CodeTable
        {
            Name = "cad.trustedAgencies",
            Codes =
            [
                new Code
                {
                    Id = "north", Code1 = "NORTH", Description = "North",
                    Attributes = [new CodeAttribute { Name = "codesPath", Value = "North" }, new CodeAttribute { Name = "customerId", Value = CustomerId }]
                }
            ]
        },
    };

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
    public async Task DistributeAsync(string type, object additionalData)
    {
        var json = JsonConvert.SerializeObject(new { index = "1", type, operation = "UPDATE", expiryDate = "2099-01-01T00:00:00Z", additionalData });
        var change = new Change(JsonConvert.DeserializeObject<ChangeDetails>(json)!);
        await Services.GetServices<IDistributionChangeProcessor>()
            .Single(processor => processor.SupportedTypes.Contains(change.Details.Type!.Value))
            .ProcessChangesAsync([change], default);
        Assert.Null(change.Exception);
    }

    public static async Task<T> WithinAsync<T>(Task<T> task) => await task.WaitAsync(TimeSpan.FromSeconds(10));

    public static async Task WithinAsync(Task task) => await task.WaitAsync(TimeSpan.FromSeconds(10));

    public async ValueTask DisposeAsync()
    {
        Get<ISessionAwareNotifier>().NotifySessionEnding();
        await Get<IUserSessionService>().EndSessionAsync();
        await _storage.Manager.UnloadSessionStorageAsync();
        await Services.DisposeAsync();
        _storage.Dispose();
    }

    /// <summary>
    /// The CAD gateway: records each request's method, path and body and answers it with the next
    /// reply queued for its method and path, or with the last one once the queue holds one.
    /// </summary>
    internal sealed class CadGateway : HttpMessageHandler
    {
        private readonly Dictionary<string, Queue<(HttpStatusCode, string)>> _replies = new();

        public ConcurrentQueue<(string Method, string Path, string Body)> Received { get; } = new();

        public CadGateway Reply(string method, string path, object body, HttpStatusCode status = HttpStatusCode.OK)
        {
            var key = method + " " + path;
            if (!_replies.TryGetValue(key, out var queue))
                _replies[key] = queue = new Queue<(HttpStatusCode, string)>();
            queue.Enqueue((status, body as string ?? JsonConvert.SerializeObject(body, NewtonsoftSerializerSettings.DefaultSettings())));
            return this;
        }

        public CadGateway Set(string method, string path, object body)
        {
            _replies.Remove(method + " " + path);
            return Reply(method, path, body);
        }

        public JObject Sent(string method, string path) => JObject.Parse(Received.Last(r => r.Method == method && r.Path == path).Body);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            var path = request.RequestUri!.AbsolutePath;
            Received.Enqueue((request.Method.Method, path, body));
            var queue = _replies[request.Method.Method + " " + path];
            var (status, json) = queue.Count > 1 ? queue.Dequeue() : queue.Peek();
            return new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>
    /// The streaming channel: keeps the handlers the services register and pushes the server's
    /// responses to the ones registered for their type.
    /// </summary>
    internal sealed class StreamingChannel : IStreamingResponseRegister
    {
        private readonly List<(Type Type, Func<StreamingResponse, CancellationToken, Task> Handler)> _handlers = new();

        public void RegisterForResponse<T>(StreamingResponseHandler<T> responseHandler) where T : StreamingResponse =>
            _handlers.Add((typeof(T), (response, token) => responseHandler((T)response, token)));

        public Task PushAsync(StreamingResponse response) =>
            Task.WhenAll(_handlers.Where(h => h.Type.IsInstanceOfType(response)).Select(h => h.Handler(response, default)));

        /// <summary>
        /// Pushes one batch of event changes that adds the events given.
        /// </summary>
        public Task PushAddsAsync(params EventResponse[] adds) =>
            PushAsync(new EventChanges { Payload = new EventChangesPayload { AddCad = adds.ToList() } });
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
