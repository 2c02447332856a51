/*
 * Builds a real dependency-injection container for the configuration part and the infrastructure
 * under it. Outside inputs are swapped for fakes, so the services run against a folder and an
 * in-process gateway. A test creates the host with a root folder, registers replies on Gateway,
 * then calls StartAsync and SignInAsync in that order before taking services through Get.
 * FakeGateway serves as the HTTP handler, the network information and the token source at once.
 * SignedInOfficer plays every identity, application, install and host role, and FakePermissions
 * every permission role. PushedChange lets a test hand changes straight to a distribution
 * processor.
 */
using System.Collections.Concurrent;
using System.Net;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Status;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Tests.Comms;
using Pelravel.Responder.Tests.Storage;

namespace Pelravel.Responder.Tests.Configuration;

/// <summary>
/// One run of the program with the configuration part as the host registers it, over the comms,
/// gateway-client, pending-task and identity parts and the storage of StorageTestHost in a test
/// folder. The settings point the clients at this machine, where the gateway is a handler that
/// answers by method and path. What other parts hand in is replaced: the signed-in user and their
/// permissions, the tokens, the network and its check, the application and install details and
/// the host name.
/// </summary>
internal sealed class ConfigurationTestHost : IAsyncDisposable
{
    /// <summary>
    /// All client base URLs below are built on this address; FakeGateway matches requests by
    /// absolute path, so no request leaves the process.
    /// </summary>
    public const string GatewayUrl = "https://localhost:5001/";

    private readonly ServiceProvider _services;
    private bool _signedIn;

    public ConfigurationTestHost(string root)
    {
        // The durations use ISO 8601 form, so "PT30S" is 30 seconds. The serial-number runner is
        // set to need a started session and to drop its tasks when the session ends.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["CommsStatus:NetworkPollIntervalDuration"] = "PT30S",
            ["CommsStatus:ConnectivityPollBackoff:InitialIntervalDuration"] = "PT1S",
            ["CommsStatus:ConnectivityPollBackoff:MaxIntervalDuration"] = "PT4S",
            ["Spec:BaseUrl"] = GatewayUrl + "spec/",
            ["CodeTable:BaseUrl"] = GatewayUrl + "codetables/",
            ["SerialNumbers:BaseUrl"] = GatewayUrl + "serialnumbers/",
            ["DeviceSetup:BaseUrl"] = GatewayUrl + "devicesetup/",
            ["SerialNumbers:UpdateRunner:Name"] = "SerialNumbersUpdate",
            ["SerialNumbers:UpdateRunner:RequireSessionStarted"] = "true",
            ["SerialNumbers:UpdateRunner:AbandonTasksAtSessionEnd"] = "true",
        }).Build();

        var services = new ServiceCollection()
            .AddLogging()
            .AddIdentityInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddGatewayClientsComponents()
            .AddConfigurationComponents();
        StorageTestHost.AddStorage(services, root);
        // These come after the Add* calls. GetRequiredService returns the last registration of a
        // type, so these fakes win over any earlier ones. The same Gateway and Officer objects
        // fill several service types.
        services.AddSingleton<IConfiguration>(configuration)
            .AddSingleton<IFactory<HttpMessageHandler>>(Gateway)
            .AddSingleton<INetworkInfoService>(Gateway)
            .AddSingleton<IConnectionChecker>(new CommsTestHost.FakeConnectionChecker())
            .AddSingleton<IUserTokensSource>(Gateway)
            .AddSingleton<ICommsStatusDisconnectInfoRepository>(new CommsTestHost.MemoryDisconnectInfo())
            .AddSingleton(new Lazy<IIdentitySource>(() => Officer))
            .AddSingleton<IPermissionService>(Permissions)
            .AddSingleton<IApplicationInfo>(Officer)
            .AddSingleton<IAppInstallInfoService>(Officer)
            .AddSingleton<IHostInfoService>(Officer);
        // Instances registered as objects are not disposed by the provider, so the fakes outlive
        // it.
        _services = services.BuildServiceProvider();
    }

    /// <summary>
    /// Auto-property initializers run before the constructor body, so these three are already set
    /// when the constructor registers them.
    /// </summary>
    public FakeGateway Gateway { get; } = new();
    public FakePermissions Permissions { get; } = new();
    public SignedInOfficer Officer { get; } = new();

    /// <summary>
    /// Throws if the type is not registered, so a missing registration fails the test at once.
    /// </summary>
    public T Get<T>() where T : notnull => _services.GetRequiredService<T>();

    /// <summary>The program's start: global storage and what loads with it.</summary>
    public Task StartAsync() => Get<IStorageManager>().LoadGlobalStorageAsync();

    /// <summary>Sign-in as the login session manager runs it.</summary>
    public async Task SignInAsync()
    {
        // The order follows sign-in: the session starts, then the storage for this agency and user
        // loads, then loading-complete is announced before session-started.
        await Get<IUserSessionService>().StartSessionAsync();
        await Get<IStorageManager>().LoadSessionStorageAsync(Officer.Agency, Officer.Username);
        var notifier = Get<ISessionAwareNotifier>();
        notifier.NotifyLoadingComplete();
        notifier.NotifySessionStarted();
        // Set only after every step succeeds, so DisposeAsync does not try to sign out of a
        // session that never fully started.
        _signedIn = true;
    }

    public async Task SignOutAsync()
    {
        // Cleared first, so DisposeAsync will not repeat sign-out if a later step throws; the
        // steps undo sign-in in reverse order.
        _signedIn = false;
        await Get<IUserSessionService>().EndSessionAsync();
        await Get<IStorageManager>().UnloadSessionStorageAsync();
        Get<ISessionAwareNotifier>().NotifySessionEnded();
    }

    /// <summary>The gateway serves this spec: its manifest lists the spec body alone.</summary>
    public void ServeSpec(string specJson = AgencySpecJson.Spec)
    {
        // In a $$ raw string, interpolation uses double braces, so the single braces stay as JSON.
        // The manifest's one resource points back at this gateway's /spec/body.
        Gateway.On("GET", "/spec/v1/agencies/agency/spec", $$"""
            { "spec": { "format": "1.0.0" }, "resources": [
              { "name": "spec", "type": "clientSpec", "contentType": "application/json", "url": "{{GatewayUrl}}spec/body" } ] }
            """);
        Gateway.On("GET", "/spec/body", specJson);
    }

    public static Task Until(Func<bool> condition) => Until(() => Task.FromResult(condition()));

    /// <summary>Work that runs in the background: waits until the condition holds.</summary>
    public static async Task Until(Func<Task<bool>> condition)
    {
        // Polls every 20 ms. After 10 seconds the token cancels Task.Delay, whose exception fails
        // the test; a condition that hangs on its own is not interrupted.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        while (!await condition())
            await Task.Delay(20, timeout.Token);
    }

    public async ValueTask DisposeAsync()
    {
        // Signing out before disposing ends the session while its services still exist.
        if (_signedIn)
            await SignOutAsync();
        await _services.DisposeAsync();
    }

    /// <summary>
    /// The gateway: answers each request with the reply set for its method and path (the latest one
    /// set), or 404, and records what it was sent. Also the connected network and the tokens.
    /// </summary>
    internal sealed class FakeGateway : HttpMessageHandler, IFactory<HttpMessageHandler>, INetworkInfoService,
        INetworkConnectionInfo, IUserTokensSource
    {
        /// <summary>
        /// Keyed by "METHOD path". A factory is stored so that each request gets a new response and
        /// content object.
        /// </summary>
        private readonly ConcurrentDictionary<string, Func<HttpResponseMessage>> _replies = new();

        public ConcurrentQueue<(string Method, string Path, HttpRequestMessage Request, string? Body)> Received { get; } = new();

        public IEnumerable<string> Requests => Received.Select(r => r.Method + " " + r.Path);

        /// <summary>
        /// Setting a reply for a key that already has one replaces it, so the latest call wins.
        /// </summary>
        public void On(string method, string path, string json, HttpStatusCode status = HttpStatusCode.OK) =>
            _replies[method + " " + path] = () => new HttpResponseMessage(status)
            {
                Content = new StringContent(json, global::System.Text.Encoding.UTF8, "application/json")
            };

        public HttpMessageHandler Create() => this;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The body is read before matching, so Received holds it even for requests that get
            // 404; it is null when there is no content.
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            // Only the absolute path goes into the key, so a query string never affects which
            // reply is chosen.
            var key = request.Method + " " + request.RequestUri!.AbsolutePath;
            Received.Enqueue((request.Method.Method, request.RequestUri.AbsolutePath, request, body));
            return _replies.TryGetValue(key, out var reply) ? reply() : new HttpResponseMessage(HttpStatusCode.NotFound);
        }

        /// <summary>
        /// The accessors discard handlers, so no connection change is ever reported.
        /// </summary>
        public event EventHandler? ConnectionChanged { add { } remove { } }
        public INetworkConnectionInfo CurrentConnection => this;
        /// <summary>
        /// The network always looks like a connected LAN with no signal strength.
        /// </summary>
        public NetworkConnectionType ConnectionType => NetworkConnectionType.Lan;
        public bool IsConnected => true;
        public int? SignalStrength => null;

        /// <summary>
        /// Every call returns the same token, and invalidation does nothing, so a retry after
        /// invalidating gets it again.
        /// </summary>
        public Task<IUserTokens> GetTokens(CancellationToken cancellationToken) =>
            Task.FromResult<IUserTokens>(new CommsTestHost.FakeTokens("token-1"));

        public Task InvalidateTokensAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    /// <summary>The user that sign-in hands in, with the device and build details other parts give.</summary>
    internal sealed class SignedInOfficer : IIdentitySource, IUser, IApplicationInfo, IAppInstallInfoService,
        IAppInstallInfo, IHostInfoService, IHostInfo
    {
        /// <summary>
        /// Every interface property returns this same object: user, install details and host
        /// details.
        /// </summary>
        public IUser User => this;
        /// <summary>
        /// Read fresh each time, so the last online sign-in always looks current.
        /// </summary>
        public DateTimeOffset LastOnlineAuthTime => DateTimeOffset.Now;
        public string Id => "officer-1";
        public string Username => "officer";
        public string Role => "patrol";
        /// <summary>
        /// SignInAsync passes this agency and Username to session storage, and "agency" is the
        /// tenant in the gateway paths that tests register.
        /// </summary>
        public string Agency => "agency";
        public string LastName => "Doe";
        public string FirstName => "Jo";
        public string Email => "jo@agency.test";
        public string Customer => "agency";
        public string MiddleName => "";
        public string Title => "";
        public string Suffix => "";
        public string Version => "5.2";
        public string ReleaseChannel => "Stable";
        public string ReleaseVersionNumber => "5.2.0.17";
        public string ReleaseVersionLabel => "5.2";
        public string CobaltIconVersion => "1";
        public IPackageInfo PackageInfo => null!;
        public IAppInstallInfo AppInstallationInfo => this;
        public string AppInstallId => "install-1";
        public Task Initialise() => Task.CompletedTask;
        public IHostInfo HostInfo => this;
        public string Hostname => "MDT-7";
        public string Description => "Car 7";
        public string Type => "laptop";
    }

    /// <summary>The signed-in user's permissions, as the login part would give them.</summary>
    internal sealed class FakePermissions : IPermissionService, ICadPermissions, IQueryPermissions, INoteConfig
    {
        /// <summary>
        /// The event discards handlers, so permission changes are never announced; the settable
        /// properties can still be changed by a test.
        /// </summary>
        public event EventHandler? PermissionsUpdated { add { } remove { } }
        public bool RequireSerialNumbers { get; set; } = true;
        public bool AllowViewBOLOs { get; set; } = true;
        public IAmsPermissions? AmsPermissions => null;
        public ICadPermissions? CadPermissions => this;
        public IQueryPermissions? QueryPermissions => this;
        public ICameraPermissions? CameraPermissions => null;
        public IEsriSecrets? EsriSecrets => null;
        public INoteConfig? NoteConfig => this;

        public bool IsCadAllowed { get; set; } = true;
        public bool CanSelfInitiate => true;
        public IReadOnlyDictionary<string, CadAgency> AllowedAgencies => new Dictionary<string, CadAgency>();
        /// <summary>
        /// The enum's default value.
        /// </summary>
        public LinkQueriesToCadIncidentsPermission LinkQueries => default;
        /// <summary>
        /// Every CAD incident operation is allowed, whatever the incident.
        /// </summary>
        public bool IsOperationAvailable(CadIncidentOperation operation, ICadIncidentInfo incidentInfo) => true;

        /// <summary>
        /// "QW" matches the CQ destination's request types in the spec.
        /// </summary>
        public ICollection<string> PermittedCqRequestTypes { get; set; } = ["QW"];
        /// <summary>
        /// Ignores the destination and returns the same list for every one.
        /// </summary>
        public ICollection<string> GetPermittedCqRequestTypes(CQSearchDestination cqSearchDestination) => PermittedCqRequestTypes;
        public bool HasAnyStateLinkAuthenticatedDestinations() => false;
        public IStateLinkAuthenticationInfo GetStateLinkAuthenticationInfo() => null!;
        public bool HasAuthenticationRequirement(CQSearchDestination cqSearchDestination) => false;

        public bool UseEvidenceCollections { get; set; }
        public bool IncludeMediaInIncidentForm => false;
    }
}

/// <summary>A change the server pushed, as the distribution part hands it to a processor.</summary>
internal sealed class PushedChange(ResourceType type, string url, IDictionary<string, object>? data = null) : IDistributionChange
{
    /// <summary>
    /// Never cancelled, and its token is the default one.
    /// </summary>
    public bool IsCancelled => false;
    public CancellationToken CancellationToken => default;
    /// <summary>
    /// Built once from the primary-constructor arguments; every change gets index "1" and the
    /// UPDATE operation.
    /// </summary>
    public ChangeDetails Details { get; } = new()
    {
        Type = type, Url = url, Index = "1", Operation = ChangeOperation.UPDATE, AdditionalData = data
    };
    /// <summary>
    /// One slot, free at the start.
    /// </summary>
    public SemaphoreSlim ChangeSemaphore { get; } = new(1, 1);
    public Exception? Exception { get; set; }
    public bool Retryable { get; set; }
    /// <summary>
    /// Hands back the caller's token unchanged, since this change has no token of its own to link.
    /// </summary>
    public CancellationToken GetLinkedCancellationToken(CancellationToken cancellationToken) => cancellationToken;
}
