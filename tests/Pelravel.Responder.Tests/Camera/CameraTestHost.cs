/*
 * Builds a service provider with the identity, comms and camera registrations the app uses,
 * replaces the network, connectivity, login, form and CAD inputs with fixed fakes, and sends the
 * camera client's REST calls into FakeCamera.SendAsync inside the process. FakeCamera also runs an
 * HttpListener on a loopback port for the notification web socket and thumbnails, so one object
 * answers both at the same host and port. Tests call StartAsync, then usually ConnectAsync, script
 * replies on Camera, and dispose the host to stop the provider and close the listener.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Infrastructure.Comms.Internal.Status;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Tests.Comms;
using Xunit;

namespace Pelravel.Responder.Tests.Camera;

/// <summary>
/// The camera part as the host registers it, with a started session and a signed-in officer. The
/// body camera is a device: its REST calls are answered by <see cref="FakeCamera"/> as the client's
/// primary handler, and its notification socket and thumbnails by the same fake on this machine.
/// </summary>
internal sealed class CameraTestHost : IAsyncDisposable
{
    /// <summary>
    /// Differs from the officer-2 that FakeCamera's default device state reports as logged in, so a
    /// connect finds another officer on the camera.
    /// </summary>
    public const string OfficerId = "officer-7";

    private CameraTestHost(ServiceProvider services, FakeCamera camera)
    {
        Services = services;
        Camera = camera;
    }

    public ServiceProvider Services { get; }
    public FakeCamera Camera { get; }
    public ICameraService CameraService => Services.GetRequiredService<ICameraService>();

    public static async Task<CameraTestHost> StartAsync()
    {
        var camera = new FakeCamera();
        // Only the comms status poll settings are given, as ISO 8601 durations: a 30 s network
        // poll and a backoff starting at 1 s, capped at 4 s.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["CommsStatus:NetworkPollIntervalDuration"] = "PT30S",
            ["CommsStatus:ConnectivityPollBackoff:InitialIntervalDuration"] = "PT1S",
            ["CommsStatus:ConnectivityPollBackoff:MaxIntervalDuration"] = "PT4S",
        }).Build();
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddIdentityInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddCameraServiceComponents();
        // The platform part hands in the network and the connectivity check that the comms status reads.
        services.AddSingleton<INetworkInfoService>(new ConnectedNetwork())
            .AddSingleton<IConnectionChecker>(new CommsTestHost.FakeConnectionChecker())
            .AddSingleton<ICommsStatusDisconnectInfoRepository>(new CommsTestHost.MemoryDisconnectInfo());
        // Every client the factory builds for the camera client ends in this same FakeCamera, so
        // REST calls never leave the process and all land in one Requests list.
        services.AddHttpClient<ISyriRioG3Client, SyriRioG3Client>().ConfigurePrimaryHttpMessageHandler(() => camera);
        // The login part hands in the signed-in officer; the form engine and the CAD part hand in
        // the field context and the current incident, which only the tags form reads.
        services.AddSingleton<IIdentitySource>(new SignedInOfficer());
        // The factories return null, so these registrations exist without an object behind them.
        services.AddSingleton<IFieldContext>(_ => null!);
        services.AddSingleton<ICadAvailabilityService>(_ => null!);

        var provider = services.BuildServiceProvider();
        // The session is started before the host is returned, so each test begins with
        // SignedInOfficer signed in.
        await provider.GetRequiredService<IUserSessionService>().StartSessionAsync();
        return new CameraTestHost(provider, camera);
    }

    /// <summary>
    /// Connects the way the connection screen does, to the fake camera's address.
    /// </summary>
    public async Task ConnectAsync()
    {
        // Camera.Url already ends in the API root, which SendAsync strips to build route keys.
        await CameraService.ConnectAsync(new CameraConnectionRequest(Camera.Url, "secret"), CancellationToken.None);
    }

    public static async Task UntilAsync(Func<bool> condition)
    {
        // The counter adds only the 20 ms delays, so a false condition fails the assertion on the
        // 501st check, after 500 delays; one true on the third check returns after two delays.
        for (var wait = 0; !condition(); wait += 20)
        {
            Assert.True(wait < 10_000, "The condition was not met in time");
            await Task.Delay(20);
        }
    }

    public async ValueTask DisposeAsync()
    {
        // The camera is disposed here because the host created it; the container only got it
        // through the handler lambda.
        await Services.DisposeAsync();
        Camera.Dispose();
    }

    private sealed class ConnectedNetwork : INetworkInfoService, INetworkConnectionInfo
    {
        /// <summary>
        /// The empty accessors drop every subscriber, so the network never reports a change.
        /// </summary>
        public event EventHandler? ConnectionChanged { add { } remove { } }
        public INetworkConnectionInfo CurrentConnection => this;
        public NetworkConnectionType ConnectionType => NetworkConnectionType.Lan;
        public bool IsConnected => true;
        public int? SignalStrength => null;
    }

    private sealed class SignedInOfficer : IIdentitySource, IUser
    {
        public IUser User => this;
        /// <summary>
        /// Read anew on each access, so the last online authentication always looks current.
        /// </summary>
        public DateTimeOffset LastOnlineAuthTime => DateTimeOffset.Now;
        public string Id => OfficerId;
        public string Username => "officer";
        public string Role => "";
        public string Agency => "";
        public string LastName => "";
        public string FirstName => "";
        public string Email => "";
        public string Customer => "";
        public string MiddleName => "";
        public string Title => "";
        public string Suffix => "";
    }
}

/// <summary>
/// Stands for the body camera. Its REST API is answered as the client's primary handler with the
/// reply set for each route ("METHOD path" under the API root); the notification socket and the
/// thumbnails are served on this machine's loopback address.
/// </summary>
internal sealed class FakeCamera : HttpMessageHandler
{
    /// <summary>
    /// Every REST URL starts with this root; SendAsync cuts exactly its length off the path to get
    /// the route key.
    /// </summary>
    private const string ApiPath = "/ExternalView/api/v1/";

    /// <summary>
    /// Keyed by route such as "GET devices/d1/state"; each value takes the request's query string
    /// and builds a new response for each call.
    /// </summary>
    private readonly Dictionary<string, Func<string, HttpResponseMessage>> _replies = new();
    private readonly HttpListener _listener = new();
    /// <summary>
    /// Completed by ServeAsync with the first accepted socket; continuations run asynchronously so
    /// an awaiting NotifyAsync does not run inline on the accept loop.
    /// </summary>
    private readonly TaskCompletionSource<WebSocket> _socket = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly int _port;

    public FakeCamera()
    {
        // Port 0 lets the OS pick a free loopback port; the probe stops at the end of the using
        // block so HttpListener can bind that port.
        using (var probe = new TcpListener(IPAddress.Loopback, 0))
        {
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
        }

        _listener.Prefixes.Add($"http://127.0.0.1:{_port}/");
        _listener.Start();
        // Not awaited: the accept loop runs until Dispose closes the listener.
        _ = ServeAsync();

        // Defaults describe one device d1 that is not recording, with two cameras carrying ids and
        // a third without one; a test changes any route by calling Reply again, since the indexer
        // overwrites.
        Reply("POST auth/token", """{"token":"camera-token"}""");
        Reply("GET devices", """{"data":[{"id":"d1","name":"Patrol camera","deviceType":"G3"}]}""");
        Reply("GET devices/d1/cameras", """{"data":[{"id":1,"position":"Body"},{"id":2,"position":"FrontWide"},{"position":"Rear"}]}""");
        Reply("GET devices/d1/state", """{"isRecording":false,"isLiveStreamActive":false,"loggedInOfficerId":"officer-2"}""");
        Reply("POST devices/d1/logout", HttpStatusCode.NoContent);
        Reply("POST devices/d1/login", HttpStatusCode.NoContent);
        Reply("GET devices/d1/events", """{"data":[],"totalEventsCount":0}""");
    }

    /// <summary>
    /// Host and port match the listener, though REST calls to this address are answered by
    /// SendAsync and never reach it.
    /// </summary>
    public string Url => $"http://127.0.0.1:{_port}{ApiPath}";

    public string ThumbnailUrl(string name) => $"http://127.0.0.1:{_port}/thumbnails/{name}";

    /// <summary>
    /// Query keeps Uri.Query's leading "?" or is empty; Authorization is null when the header is
    /// absent.
    /// </summary>
    public List<(string Route, string Query, string? Authorization, string Body)> Requests { get; } = new();

    public string? SocketAuthorization { get; private set; }

    public List<string?> ThumbnailRequests { get; } = new();

    public byte[]? Thumbnail { get; set; }

    public void Reply(string route, string json, HttpStatusCode status = HttpStatusCode.OK) => Reply(route, _ => json, status);

    /// <summary>
    /// Answers the route with the JSON made from the request's query.
    /// </summary>
    public void Reply(string route, Func<string, string> json, HttpStatusCode status = HttpStatusCode.OK) =>
        _replies[route] = query => new HttpResponseMessage(status) { Content = new StringContent(json(query), Encoding.UTF8, "application/json") };

    /// <summary>
    /// A status-only reply with no content, like the 204 for login and logout.
    /// </summary>
    public void Reply(string route, HttpStatusCode status) => _replies[route] = _ => new HttpResponseMessage(status);

    public IEnumerable<string> Routes => Requests.Select(r => r.Route);

    /// <summary>
    /// Sends one notification over the camera's socket.
    /// </summary>
    public async Task NotifyAsync(string json)
    {
        // Waits up to ten seconds for the client to open the socket; WaitAsync throws
        // TimeoutException otherwise.
        var socket = await _socket.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await socket.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, CancellationToken.None);
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var route = $"{request.Method} {request.RequestUri!.AbsolutePath[ApiPath.Length..]}";
        var body = request.Content is null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
        lock (Requests)
        {
            // Single throws if the Authorization header carries more than one value.
            Requests.Add((route, request.RequestUri.Query, request.Headers.TryGetValues("Authorization", out var values) ? values.Single() : null, body));
        }

        // Unscripted routes get 404; the query goes to the reply so one route can answer
        // differently per query.
        return _replies.TryGetValue(route, out var reply) ? reply(request.RequestUri.Query) : new HttpResponseMessage(HttpStatusCode.NotFound);
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                // GetContextAsync throws once Dispose closes the listener, which ends the loop.
                return;
            }

            if (context.Request.IsWebSocketRequest)
            {
                SocketAuthorization = context.Request.Headers["Authorization"];
                // Later handshakes are accepted too and overwrite SocketAuthorization, but
                // TrySetResult keeps only the first socket.
                _socket.TrySetResult((await context.AcceptWebSocketAsync(null)).WebSocket);
                continue;
            }

            // Any other request, whatever its path, counts as a thumbnail request and is answered
            // 404 until Thumbnail is set.
            ThumbnailRequests.Add(context.Request.Headers["Authorization"]);
            context.Response.StatusCode = Thumbnail is null ? 404 : 200;
            if (Thumbnail is not null)
            {
                await context.Response.OutputStream.WriteAsync(Thumbnail);
            }

            context.Response.Close();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Closing the listener fails the pending GetContextAsync, so ServeAsync returns.
            _listener.Close();
        }

        base.Dispose(disposing);
    }
}
