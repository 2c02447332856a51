/*
 * Builds the identity and comms registrations around a named "gateway" HttpClient whose innermost
 * handler is ScriptedServer, which answers each request with the next queued reply and records its
 * Authorization and correlation-id headers. The other inputs are fakes the tests script or watch:
 * tokens dequeued one per fetch, a connection check and a disconnect store that complete a
 * TaskCompletionSource when first used, and a network that is always a connected LAN. Tests
 * construct the host, queue replies and tokens, call StartAsync for the client, and read
 * StatusManager.
 */
using System.Net;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Status;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Tests.Comms;

/// <summary>
/// The comms part as the host registers it, with an HTTP client built by AddStandardHandlers. What
/// other parts or Windows hand in is replaced: the server (a scripted primary handler), the network
/// information, the connectivity check, the tokens and the stored disconnect time.
/// </summary>
internal sealed class CommsTestHost : IAsyncDisposable
{
    public const string GatewayUrl = "https://gateway.test/";

    public CommsTestHost(Func<IHttpClientBuilder, IHttpClientBuilder>? handlers = null, bool loggedIn = true)
    {
        // With 1 s initial, a 4 s cap and 5 iterations the poll intervals come out as 0, 1, 2, 4,
        // 4.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["CommsStatus:NetworkPollIntervalDuration"] = "PT30S",
            ["CommsStatus:ConnectivityPollBackoff:InitialIntervalDuration"] = "PT1S",
            ["CommsStatus:ConnectivityPollBackoff:MaxIntervalDuration"] = "PT4S",
            ["CommsStatus:ConnectivityPollBackoff:MaxIterations"] = "5",
            ["WebSocket:Url"] = "wss://gateway.test/ws",
            ["WebSocket:ReconnectBackoff:InitialIntervalDuration"] = "PT1S",
        }).Build();

        // Server, Checker, Tokens and DisconnectInfo are property initializers, which run before
        // this constructor body, so the instances registered here are the ones tests script.
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddIdentityInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddSingleton<IFactory<HttpMessageHandler>>(Server)
            .AddSingleton<INetworkInfoService>(new ConnectedNetwork())
            .AddSingleton<IConnectionChecker>(Checker)
            .AddSingleton<IUserTokensSource>(Tokens)
            .AddSingleton<ICommsStatusDisconnectInfoRepository>(DisconnectInfo);
        (handlers ?? (b => b.AddStandardHandlers()))(services.AddHttpClient("gateway", c => c.BaseAddress = new Uri(GatewayUrl)));
        Services = services.BuildServiceProvider();
        _loggedIn = loggedIn;
    }

    private readonly bool _loggedIn;

    public ServiceProvider Services { get; }
    public ScriptedServer Server { get; } = new();
    public FakeConnectionChecker Checker { get; } = new();
    public FakeTokensSource Tokens { get; } = new();
    public MemoryDisconnectInfo DisconnectInfo { get; } = new();
    public ICommsStatusManager StatusManager => Services.GetRequiredService<ICommsStatusManager>();

    /// <summary>
    /// Starts the user session and tells the session-aware comms status manager, as sign-in does.
    /// </summary>
    public async Task<HttpClient> StartAsync()
    {
        // With loggedIn false both steps are skipped, for tests of requests before sign-in.
        if (_loggedIn)
        {
            await Services.GetRequiredService<IUserSessionService>().StartSessionAsync();
            Services.GetRequiredService<ISessionAwareNotifier>().NotifySessionStarted();
        }

        // Created after the session steps, so the first request goes out with the session already
        // announced.
        return Services.GetRequiredService<IHttpClientFactory>().CreateClient("gateway");
    }

    public ValueTask DisposeAsync() => Services.DisposeAsync();

    /// <summary>
    /// Primary handler standing for the gateway: answers each request with the next scripted reply.
    /// </summary>
    internal sealed class ScriptedServer : HttpMessageHandler, IFactory<HttpMessageHandler>
    {
        /// <summary>
        /// Used in queue order, one per request, retries included.
        /// </summary>
        private readonly Queue<Func<HttpRequestMessage, HttpResponseMessage>> _replies = new();

        public List<(string? Authorization, string? RequestId)> Received { get; } = new();

        public ScriptedServer Reply(HttpStatusCode status) => Reply(_ => new HttpResponseMessage(status));

        public ScriptedServer Reply(Func<HttpRequestMessage, HttpResponseMessage> reply)
        {
            _replies.Enqueue(reply);
            return this;
        }

        /// <summary>
        /// Every handler chain the factory builds ends in this one instance, so Received covers all
        /// clients.
        /// </summary>
        public HttpMessageHandler Create() => this;

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // TryGetValues leaves ids null when the header is missing, and the recorded id is then
            // null.
            request.Headers.TryGetValues("x-pelravel-correlation-id", out var ids);
            Received.Add((request.Headers.Authorization?.ToString(), ids?.Single()));
            // Dequeue throws InvalidOperationException when more requests come than were scripted;
            // a reply function that throws has its exception come out of SendAsync, which tests
            // use as a failed connection.
            return Task.FromResult(_replies.Dequeue()(request));
        }
    }

    private sealed class ConnectedNetwork : INetworkInfoService, INetworkConnectionInfo
    {
        public event EventHandler? ConnectionChanged { add { } remove { } }
        public INetworkConnectionInfo CurrentConnection => this;
        public NetworkConnectionType ConnectionType => NetworkConnectionType.Lan;
        public bool IsConnected => true;
        public int? SignalStrength => null;
    }

    internal sealed class FakeConnectionChecker : IConnectionChecker
    {
        /// <summary>
        /// Completes on the first check so a test can wait for a poll; every check reports the
        /// connection available.
        /// </summary>
        public TaskCompletionSource Checked { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<bool> IsConnectionAvailableAsync(CancellationToken cancellationToken)
        {
            Checked.TrySetResult();
            return Task.FromResult(true);
        }
    }

    internal sealed class FakeTokensSource : IUserTokensSource
    {
        /// <summary>
        /// A test queues one set per fetch it expects; an empty queue throws.
        /// </summary>
        public Queue<FakeTokens> Issued { get; } = new();

        public Task<IUserTokens> GetTokens(CancellationToken cancellationToken) => Task.FromResult<IUserTokens>(Issued.Dequeue());

        public Task InvalidateTokensAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    internal sealed class FakeTokens(string accessToken, bool isAccessValid = true) : IUserTokens
    {
        /// <summary>
        /// Counts NotifyAuthenticationFailure calls; AuthenticationFailed turns true at the first.
        /// </summary>
        public int AuthenticationFailures { get; private set; }
        public string CorrelationId => "session-1";
        public string AccessToken => accessToken;
        public string RefreshToken => "refresh";
        /// <summary>
        /// Maximum expirations mean the tokens never expire by time.
        /// </summary>
        public DateTimeOffset AccessTokenExpiration => DateTimeOffset.MaxValue;
        public DateTimeOffset AuthenticationTime => DateTimeOffset.MinValue;
        public DateTimeOffset ReceivedTime => DateTimeOffset.MinValue;
        public bool HasRefresh => true;
        public bool IsAccessValid => isAccessValid;
        public DateTimeOffset EffectiveAccessTokenExpiration => DateTimeOffset.MaxValue;
        public bool AuthenticationFailed => AuthenticationFailures > 0;
        public void NotifyAuthenticationFailure() => AuthenticationFailures++;
    }

    internal sealed class MemoryDisconnectInfo : ICommsStatusDisconnectInfoRepository
    {
        public CommsStatusDisconnectInfo? Value { get; private set; }
        public TaskCompletionSource Saved { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<bool> HasValueAsync() => Task.FromResult(Value != null);
        /// <summary>
        /// Both return null when nothing is stored; the null-forgiving operator only silences the
        /// warning.
        /// </summary>
        public Task<CommsStatusDisconnectInfo> TryGetAsync() => Task.FromResult(Value!);
        public Task<CommsStatusDisconnectInfo> GetAsync() => Task.FromResult(Value!);
        /// <summary>
        /// Assigning null inside FromResult clears the value and yields a completed task.
        /// </summary>
        public Task RemoveAsync() => Task.FromResult(Value = null);

        public Task PutAsync(CommsStatusDisconnectInfo value)
        {
            Value = value;
            // Saved completes on the first Put only; later Puts just replace Value.
            Saved.TrySetResult();
            return Task.CompletedTask;
        }
    }
}
