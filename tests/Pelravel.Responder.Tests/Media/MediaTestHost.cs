using System.Collections.Concurrent;
using System.Net;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Tests.Storage;

namespace Pelravel.Responder.Tests.Media;

/// <summary>
/// One run of the program with a part as the host registers it (the media part, or the log
/// upload), over the comms, gateway-client, pending-task and storage parts, with the settings of
/// appsettings.json. What other parts, Windows or the servers hand in is replaced: the gateway and
/// the blob store (a handler that answers by route), the network and the connection check, the
/// sign-in tokens, the device and the install.
/// </summary>
internal sealed class MediaTestHost : IAsyncDisposable
{
    private bool _started;
    private bool _signedIn;

    public MediaTestHost(string root, Func<IServiceCollection, IServiceCollection> addPart, params (string Key, string Value)[] settings)
    {
        var configuration = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json")
            .AddInMemoryCollection(settings.ToDictionary(s => s.Key, s => (string?)s.Value))
            .Build();
        var services = new ServiceCollection().AddLogging();
        StorageTestHost.AddStorage(services, root)
            .AddSingleton<IConfiguration>(configuration)
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddGatewayClientsComponents();
        addPart(services)
            .AddSingleton<IFactory<HttpMessageHandler>>(Gateway)
            .AddSingleton<INetworkInfoService, ConnectedNetwork>()
            .AddSingleton<IConnectionChecker, ConnectedNetwork>()
            .AddSingleton<IUserTokensSource, Officer>()
            .AddSingleton<IDeviceService, Officer>()
            .AddSingleton<IAppInstallInfoService, Officer>();
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }

    public Gateway Gateway { get; } = new();

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>The program's start: global storage.</summary>
    public async Task StartAsync()
    {
        await Get<IStorageManager>().LoadGlobalStorageAsync();
        _started = true;
    }

    /// <summary>The program's start and sign-in, as the login session manager runs them.</summary>
    public async Task SignInAsync()
    {
        if (!_started)
            await StartAsync();
        await Get<IUserSessionService>().StartSessionAsync();
        await Get<IStorageManager>().LoadSessionStorageAsync("agency", "officer");
        var notifier = Get<ISessionAwareNotifier>();
        notifier.NotifySessionStarting();
        await notifier.NotifyLoadCoreAsync();
        await notifier.NotifyLoadAsync();
        notifier.NotifyLoadingComplete();
        notifier.NotifySessionStarted();
        // The sign-in's own gateway calls answered: the comms part reports the connection as up.
        Get<ICommsStatusManager>().NotifyCommsOperationOutcome(CommsOperationOutcome.Success);
        _signedIn = true;
    }

    /// <summary>Waits, up to ten seconds, until the condition holds.</summary>
    public static async Task UntilAsync(Func<bool> condition)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        while (!condition())
            await Task.Delay(20, timeout.Token);
    }

    public async ValueTask DisposeAsync()
    {
        if (_signedIn)
        {
            Get<ISessionAwareNotifier>().NotifySessionEnding();
            await Get<IUserSessionService>().EndSessionAsync();
            await Get<ISessionAwareNotifier>().NotifyUnloadAsync();
        }
        await Services.DisposeAsync();
    }

    internal sealed class ConnectedNetwork : INetworkInfoService, INetworkConnectionInfo, IConnectionChecker
    {
        public event EventHandler? ConnectionChanged { add { } remove { } }
        public INetworkConnectionInfo CurrentConnection => this;
        public NetworkConnectionType ConnectionType => NetworkConnectionType.Lan;
        public bool IsConnected => true;
        public int? SignalStrength => null;
        public Task<bool> IsConnectionAvailableAsync(CancellationToken cancellationToken) => Task.FromResult(true);
    }

    /// <summary>The signed-in officer's tokens, on this device and install.</summary>
    private sealed class Officer : IUserTokensSource, IUserTokens, IDeviceService, IDevice, IHostInfo, IAppInstallInfoService, IAppInstallInfo
    {
        public Task<IUserTokens> GetTokens(CancellationToken cancellationToken) => Task.FromResult<IUserTokens>(this);
        public Task InvalidateTokensAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public string CorrelationId => "session-1";
        public string AccessToken => "token";
        public string RefreshToken => "refresh";
        public DateTimeOffset AccessTokenExpiration => DateTimeOffset.MaxValue;
        public DateTimeOffset AuthenticationTime => DateTimeOffset.MinValue;
        public DateTimeOffset ReceivedTime => DateTimeOffset.MinValue;
        public bool HasRefresh => true;
        public bool IsAccessValid => true;
        public DateTimeOffset EffectiveAccessTokenExpiration => DateTimeOffset.MaxValue;
        public bool AuthenticationFailed => false;
        public void NotifyAuthenticationFailure() { }

        public IDevice DeviceInfo => this;
        public Task<IDevice> GetDeviceInfoAsync(CancellationToken cancellationToken = default) => Task.FromResult<IDevice>(this);
        public Task RequestDeviceSetupAsync(bool canSkip) => Task.CompletedTask;
        public string Id => "device-1";
        public IHostInfo HostInfo => this;
        public string Hostname => "car-12";
        public string Description => "Car 12";
        public string Type => "MDT";

        public IAppInstallInfo AppInstallationInfo => this;
        public string AppInstallId => "install-1";
    }
}

/// <summary>
/// The gateway and the blob store the upload links point at: each request is answered by the
/// first route whose method and path (and query) it matches, and is recorded with its body.
/// </summary>
internal sealed class Gateway : HttpMessageHandler, IFactory<HttpMessageHandler>
{
    private readonly ConcurrentQueue<(string Method, string Path, Func<HttpResponseMessage> Reply)> _routes = new();

    public ConcurrentQueue<(string Request, byte[] Body)> Received { get; } = new();

    public IEnumerable<string> Requests => Received.Select(r => r.Request);

    /// <summary>A route answers once; routes for the same request answer in the order added.</summary>
    public Gateway Reply(string method, string path, HttpStatusCode status, string json = "") =>
        Reply(method, path, () => new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") });

    public Gateway Reply(string method, string path, Func<HttpResponseMessage> reply)
    {
        _routes.Enqueue((method, path, reply));
        return this;
    }

    public HttpMessageHandler Create() => this;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var body = request.Content == null ? [] : await request.Content.ReadAsByteArrayAsync(cancellationToken);
        var name = $"{request.Method} {request.RequestUri!.PathAndQuery}";
        Received.Enqueue((name, body));
        lock (_routes)
        {
            var route = _routes.FirstOrDefault(r => name == $"{r.Method} {r.Path}");
            if (route.Reply == null)
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            var rest = _routes.Where(r => !ReferenceEquals(r.Reply, route.Reply)).ToList();
            _routes.Clear();
            rest.ForEach(_routes.Enqueue);
            return route.Reply();
        }
    }
}
