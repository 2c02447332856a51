/*
 * Builds a provider with the identity, comms and gateway client registrations, then swaps in
 * fakes. One RecordingGateway serves as the HTTP handler factory, and the network, connectivity
 * checker, tokens, disconnect store, web socket and connection request are fixed fakes. A test
 * scripts replies on Gateway, calls StartAsync<T> to start the session and get the client from its
 * factory, then reads Gateway.Received and Logs. Only the client types passed to the constructor
 * get the base address GatewayUrl.
 */
using System.Collections.Concurrent;
using System.Net;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Status;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Tests.Comms;
using Pelravel.Responder.Tests.Logging;

namespace Pelravel.Responder.Tests.GatewayClients;

/// <summary>
/// The gateway clients as the host registers them, over the comms part. What other parts or outside
/// servers hand in is replaced: the gateway (a primary handler that records each request and gives
/// the next scripted reply), the base addresses the owning parts configure, the tokens, the network,
/// the streaming web socket and the connection request that the app part builds.
/// </summary>
internal sealed class GatewayClientsTestHost : IAsyncDisposable
{
    public const string GatewayUrl = "https://gateway.test/";

    public GatewayClientsTestHost(params Type[] clientsAtTheGateway)
    {
        // The poll settings are ISO 8601 durations: the network is polled every 30 seconds, and
        // the connectivity backoff runs from 1 to 4 seconds.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["CommsStatus:NetworkPollIntervalDuration"] = "PT30S",
            ["CommsStatus:ConnectivityPollBackoff:InitialIntervalDuration"] = "PT1S",
            ["CommsStatus:ConnectivityPollBackoff:MaxIntervalDuration"] = "PT4S",
            ["WebSocket:Url"] = "wss://gateway.test/ws",
        }).Build();

        // Logs, Gateway and Socket are property initializers, already set when this constructor
        // body runs. Gateway is registered as the handler factory, so clients built on that
        // factory share the one handler and its Received list.
        var services = new ServiceCollection()
            .AddLogging(b => b.AddProvider(Logs))
            .AddSingleton<IConfiguration>(configuration)
            .AddIdentityInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddGatewayClientsComponents()
            .AddSingleton<IFactory<HttpMessageHandler>>(Gateway)
            .AddSingleton<INetworkInfoService>(new ConnectedNetwork())
            .AddSingleton<IConnectionChecker>(new CommsTestHost.FakeConnectionChecker())
            .AddSingleton<IUserTokensSource>(new OneTokenSource())
            .AddSingleton<ICommsStatusDisconnectInfoRepository>(new CommsTestHost.MemoryDisconnectInfo())
            .AddSingleton<IClientWebSocketService>(Socket)
            .AddSingleton<IConnectionRequestFactory>(new ConnectionRequests());
        // Each named client type gets its own GatewayAddress.
        foreach (var client in clientsAtTheGateway)
            services.AddSingleton<IBaseAddressConfig>(new GatewayAddress(client));
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }
    public RecordingGateway Gateway { get; } = new();
    public FakeSocket Socket { get; } = new();
    public ScopeCaptureProvider Logs { get; } = new();

    /// <summary>
    /// Starts the user session, as sign-in does.
    /// </summary>
    public async Task StartSessionAsync()
    {
        // No storage is loaded here; only the session is started and the session-started notice
        // sent.
        await Services.GetRequiredService<IUserSessionService>().StartSessionAsync();
        Services.GetRequiredService<ISessionAwareNotifier>().NotifySessionStarted();
    }

    /// <summary>
    /// Starts the user session and returns the client its factory makes, as the callers get it.
    /// </summary>
    public async Task<T> StartAsync<T>()
    {
        await StartSessionAsync();
        // Resolves IFactory<T> only after the session has started, the way callers get their
        // clients.
        return Services.GetRequiredService<IFactory<T>>().Create();
    }

    public ValueTask DisposeAsync() => Services.DisposeAsync();

    internal sealed class RecordingGateway : HttpMessageHandler, IFactory<HttpMessageHandler>
    {
        private readonly Queue<Func<HttpRequestMessage, HttpResponseMessage>> _replies = new();

        public List<(HttpRequestMessage Request, string? Body)> Received { get; } = new();

        /// <summary>
        /// A null json sends an empty body, still labelled application/json in UTF-8.
        /// </summary>
        public RecordingGateway Reply(HttpStatusCode status, string? json = null) => Reply(_ => new HttpResponseMessage(status)
        {
            Content = new StringContent(json ?? "", global::System.Text.Encoding.UTF8, "application/json")
        });

        public RecordingGateway Reply(Func<HttpRequestMessage, HttpResponseMessage> reply)
        {
            // Replies are used first in, first out, one per request.
            _replies.Enqueue(reply);
            return this;
        }

        /// <summary>
        /// Returns itself, so every handler this factory hands out is this one recorder.
        /// </summary>
        public HttpMessageHandler Create() => this;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The body is read before the reply runs and saved as a string next to the request.
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            Received.Add((request, body));
            // Dequeue throws InvalidOperationException once the replies run out, so an unscripted
            // request fails its call.
            return _replies.Dequeue()(request);
        }
    }

    /// <summary>
    /// The streaming web socket: records what is sent and lets the test change its state.
    /// </summary>
    internal sealed class FakeSocket : IClientWebSocketService
    {
        public ConcurrentQueue<ClientWebSocketRequest> Sent { get; } = new();
        public int BackOffReconnects { get; private set; }
        public int BackOffResets { get; private set; }
        public ClientWebSocketState State { get; private set; }
        public event EventHandler<ClientWebSocketState>? StateChanged;

        public void ChangeState(ClientWebSocketState state)
        {
            // State is set before the event is raised, so a handler reading State sees the new
            // value.
            State = state;
            StateChanged?.Invoke(this, state);
        }

        public Task SendRequestAsync(ClientWebSocketRequest request, CancellationToken cancellationToken)
        {
            Sent.Enqueue(request);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Plain reconnects are not counted; only back-off reconnects and resets are.
        /// </summary>
        public Task ReconnectAsync() => Task.CompletedTask;

        public Task ReconnectWithBackOffAsync()
        {
            BackOffReconnects++;
            return Task.CompletedTask;
        }

        public void ResetBackOff() => BackOffResets++;
    }

    private sealed class ConnectionRequests : IConnectionRequestFactory
    {
        /// <summary>
        /// Fixed ids, so a test can match the connection request by them.
        /// </summary>
        public ConnectionRequest CreateRequest() => new()
        {
            RequestId = "connect-1",
            Payload = new ConnectionRequestPayload { CorrelationId = "correlation-1" }
        };
    }

    private sealed class GatewayAddress(Type clientType) : IBaseAddressConfig
    {
        public Type ClientType => clientType;
        public string GetBaseAddress(IServiceProvider serviceProvider) => GatewayUrl;
    }

    private sealed class OneTokenSource : IUserTokensSource
    {
        /// <summary>
        /// Always token-1, which the gateway calls send as "Bearer token-1".
        /// </summary>
        public Task<IUserTokens> GetTokens(CancellationToken cancellationToken) =>
            Task.FromResult<IUserTokens>(new CommsTestHost.FakeTokens("token-1"));

        /// <summary>
        /// Invalidation does nothing, so the next call returns the same token.
        /// </summary>
        public Task InvalidateTokensAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    private sealed class ConnectedNetwork : INetworkInfoService, INetworkConnectionInfo
    {
        /// <summary>
        /// The empty accessors drop every subscriber, so no connection change is ever reported.
        /// </summary>
        public event EventHandler? ConnectionChanged { add { } remove { } }
        public INetworkConnectionInfo CurrentConnection => this;
        public NetworkConnectionType ConnectionType => NetworkConnectionType.Lan;
        /// <summary>
        /// Always connected over LAN, with no signal strength.
        /// </summary>
        public bool IsConnected => true;
        public int? SignalStrength => null;
    }
}
