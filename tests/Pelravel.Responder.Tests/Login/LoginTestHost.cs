/*
 * Builds one test run of the program's login part. An in-memory configuration feeds a
 * PreferencesTestHost, whose service collection gets the login registrations and then has outside
 * services swapped for the nested classes below. Tests steer those classes through the public
 * properties and drive the login manager through StartAsync, SignInAsync and ReachAsync.
 * StartAsync must come before the manager is used, because it starts the inner host. DisposeAsync
 * shuts the manager down before disposing that host. Services with nothing to report are built at
 * run time by Defaults, a DispatchProxy that answers each call with an empty or default result.
 */
using System.Net;
using System.Reactive.Concurrency;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Core;
using Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Agency;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.UserProvisioning;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Tests.Preferences;
using Newtonsoft.Json;
using Windows.ApplicationModel;
using static Pelravel.Responder.Tests.PendingTask.PendingTaskTestHost;

namespace Pelravel.Responder.Tests.Login;

/// <summary>
/// One run of the program with the login part as the host registers it, on the preferences,
/// storage and view-model infrastructure of PreferencesTestHost in a test folder. The gateway
/// answers the generated login and agency clients from a handler. Replaced is what other parts,
/// Windows or outside servers hand in: the identity provider (the OIDC client of Core.Login.Internal.IdentityModelOidc), the
/// configuration part's spec, device, feature and code table services (their server provisioning
/// comes through distribution), location policy, the WPF dispatcher and its timers, the app
/// activity monitor and the package. A second host on the same folder is the program started again.
/// </summary>
internal sealed class LoginTestHost : IAsyncDisposable
{
    /// <summary>
    /// The PIN that SignInAsync provisions; tests reuse it for offline sign-in and unlocking, and
    /// any other six digits count as wrong.
    /// </summary>
    public const string Pin = "135790";

    private readonly PreferencesTestHost _host;

    /// <summary>
    /// The three parameters are ISO 8601 durations passed into configuration unchanged, so "PT2S"
    /// is two seconds; they set inactivity, the server provisioning timeout and the default online
    /// session length.
    /// </summary>
    public LoginTestHost(string root, string inactivity = "PT1H", string provisioningTimeout = "PT1M", string session = "PT12H")
    {
        // Every setting is fixed except the three taken from the parameters; the offsets are
        // negative durations, so "-PT1M" is minus one minute.
        var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Encryption:StorageEncryptionType"] = "Aes",
            ["ApplicationInfo:ReleaseChannel"] = "Stable",
            ["ApplicationInfo:ReleaseVersionNumber"] = "1.0.0.0",
            ["ApplicationInfo:ReleaseVersionLabel"] = "1.0",
            ["Login:ProvisioningTimeoutDuration"] = provisioningTimeout,
            ["Login:LoginTimeoutDuration"] = "PT1M",
            ["Login:LogoutTimeoutDuration"] = "PT1M",
            ["Inactivity:InactivityDuration"] = inactivity,
            ["Oidc:Authority"] = "https://localhost:5001/",
            ["Oidc:ClientId"] = "responder",
            ["Oidc:Scopes"] = "openid profile",
            ["Oidc:OnlineSessionValidDurationDefault"] = session,
            ["Oidc:OnlineSessionValidWarningOffsetDefault"] = "-PT1.5S",
            ["Oidc:AccessTokenRefreshOffsetDuration"] = "-PT1M",
            ["Oidc:MaxClockSkew"] = "PT5M",
        }).Build();

        // The lambda edits the services PreferencesTestHost registers: Replace removes an earlier
        // registration of the same service type and adds this one, while AddSingleton adds
        // another, and the last registration is the one resolved for a single service.
        _host = new PreferencesTestHost(root, services =>
        {
            // Without this the login part would read the inner host's configuration instead of the
            // settings above.
            services.Replace(ServiceDescriptor.Singleton<IConfiguration>(settings));
            // The registrations after this line come later than those made here, so they override
            // the login and application-info registrations for the same service types.
            services.AddApplicationInfoInfrastructureComponents().AddLoginComponents();
            services.Replace(ServiceDescriptor.Singleton<IPackageSource>(new NoPackage()));
            services.Replace(ServiceDescriptor.Singleton<IUiDispatchService>(new InlineDispatch()));
            services.Replace(ServiceDescriptor.Singleton<ITimeProvider>(new NoDispatcherTimeProvider()));
            // Activity, IdentityProvider, Spec and Provisioning are registered as the same
            // instances the properties expose, so a test that changes a property changes what the
            // program sees.
            services.AddSingleton<IApplicationActivityMonitor>(Activity);
            services.AddSingleton<IOidcClient>(IdentityProvider);
            // Each resolution builds a new generated client on an HttpClient whose handler is
            // Gateway, so every login and agency request ends in GatewayStandIn.SendAsync.
            services.AddTransient<ILoginClient>(_ => Gateway.Client(http => new LoginClient(http))).AddServiceFactory<ILoginClient>(true);
            services.AddTransient<IAgencyClient>(_ => Gateway.Client(http => new AgencyClient(http))).AddServiceFactory<IAgencyClient>(true);
            services.AddSingleton<ISpecService>(Spec);
            services.AddSingleton<IDeviceService>(new Device());
            // These proxies answer every member with null, a zero value or a finished task.
            services.AddSingleton(Defaults<IFeatureService>());
            services.AddSingleton(Defaults<ILocationPolicyService>());
            // One Provisioning object serves both registrations, so a single Arrive call releases
            // whichever one the login part waits on.
            services.AddSingleton<ICodeTableService>(Provisioning).AddSingleton<IServerProvisioningComponent>(Provisioning);
        });
    }

    /// <summary>
    /// Property initializers run before the constructor body, so the registration lambda captures
    /// these instances and never null.
    /// </summary>
    public IdentityProviderStandIn IdentityProvider { get; } = new();
    public GatewayStandIn Gateway { get; } = new();
    public ProvisioningStandIn Provisioning { get; } = new();
    public SpecStandIn Spec { get; } = new();
    public ActivityStandIn Activity { get; } = new();

    /// <summary>
    /// Resolved from the inner host's container on each access.
    /// </summary>
    public ILoginManager Manager => Get<ILoginManager>();

    public T Get<T>() where T : notnull => _host.Get<T>();

    /// <summary>The program's start: global storage, then the state the login screens begin in.</summary>
    public async Task<LoginState> StartAsync()
    {
        // The inner host starts first. The returned state depends on the stored PIN: the tests
        // expect LoggedOutPinUnavailable in a fresh folder and LoggedOutPinAvailable after a
        // restart.
        await _host.StartAsync();
        return await Manager.SetLoggedOutStateAsync();
    }

    /// <summary>
    /// A first sign-in as the screens run it: online, then the PIN the provisioning screen asks
    /// for, then the server data arriving.
    /// </summary>
    public async Task<LoginResult> SignInAsync()
    {
        // Not awaited yet, because the online sign-in stops at the PIN screen and needs this
        // method to supply the PIN while it waits.
        var login = Manager.LoginOnlineAsync(BrowserType.Unspecified);
        await ReachAsync(LoginState.UserProvisioning);
        await Get<IUserProvisioningService>().ProvisionPinAsync(Pin);
        // Without this, the default one-minute provisioning timeout outlasts WithinAsync, so the
        // call below would throw TimeoutException after ten seconds.
        Provisioning.Arrive();
        return await WithinAsync(login);
    }

    /// <summary>
    /// Set on this object changes the comms status the login part sees; tests use it to make server
    /// provisioning fail.
    /// </summary>
    public CommsSwitch Comms => (CommsSwitch)Get<ICommsStatusManager>();

    /// <summary>Every state the login manager moves through from now on.</summary>
    public List<LoginState> RecordStates()
    {
        // The handler is never removed, so it keeps recording until the host is disposed. The list
        // is locked on itself because events may be raised off the test thread.
        var states = new List<LoginState>();
        Manager.StateChanged += (_, e) => { lock (states) states.Add(e.State); };
        return states;
    }

    /// <summary>Waits until the login manager is in the given state, checking the current one first.</summary>
    public async Task ReachAsync(LoginState state)
    {
        // Checks every 10 ms. After ten seconds Task.Delay throws TaskCanceledException, which
        // fails the test instead of hanging it. A state that is entered and left between two
        // checks is missed.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        while (Manager.State != state)
            await Task.Delay(10, timeout.Token);
    }

    /// <summary>
    /// WaitAsync throws TimeoutException after ten seconds, but the task itself keeps running.
    /// </summary>
    public static async Task<T> WithinAsync<T>(Task<T> task) => await task.WaitAsync(TimeSpan.FromSeconds(10));

    public async ValueTask DisposeAsync()
    {
        // The manager comes from the inner host's container, so it is shut down while that host
        // still exists.
        await Manager.ShutdownAsync();
        await _host.DisposeAsync();
    }

    /// <summary>The sign-in service: answers each sign-in with the next user's tokens and claims.</summary>
    internal sealed class IdentityProviderStandIn : IOidcClient
    {
        /// <summary>
        /// Claims for the next sign-in; a test can change these to sign in as another user or
        /// agency.
        /// </summary>
        public string Subject { get; set; } = "jdoe";
        public string Agency { get; set; } = "north";
        /// <summary>
        /// When set, each sign-in is still recorded but is answered with a cancellation result that
        /// carries no tokens.
        /// </summary>
        public bool Cancel { get; set; }
        public TimeSpan AccessLifetime { get; set; } = TimeSpan.FromHours(1);
        /// <summary>
        /// Records every AuthenticateAsync call, cancelled ones included; its count after adding
        /// numbers the issued tokens.
        /// </summary>
        public List<IOidcAuthenticationParameters> SignIns { get; } = new();
        public int Refreshes { get; private set; }
        /// <summary>
        /// When set, its result replaces the default refresh answer; the call still increments
        /// Refreshes.
        /// </summary>
        public Func<IOidcRefreshResult>? RefreshAnswer { get; set; }

        /// <summary>
        /// Token names use the count after this call is recorded: the first sign-in gets access-1,
        /// refresh-1 and id-1, and the second gets access-2. The user carries the sub and agency
        /// claims from Subject and Agency.
        /// </summary>
        public Task<IOidcLoginResult> AuthenticateAsync(IOidcAuthenticationParameters parameters, CancellationToken cancellationToken)
        {
            SignIns.Add(parameters);
            if (Cancel)
                return Task.FromResult<IOidcLoginResult>(new OidcLoginResult().FromCancellation());
            // A single timestamp for both expiry and authentication time keeps them exactly
            // AccessLifetime apart.
            var now = DateTimeOffset.Now;
            return Task.FromResult<IOidcLoginResult>(new OidcLoginResult
            {
                AccessToken = $"access-{SignIns.Count}",
                RefreshToken = $"refresh-{SignIns.Count}",
                IdentityToken = $"id-{SignIns.Count}",
                AccessTokenExpiration = now + AccessLifetime,
                AuthenticationTime = now,
                User = new OidcUser(new[]
                {
                    new Claim("sub", Subject), new Claim("agency", Agency),
                    new Claim("first_name", "Jo"), new Claim("last_name", "Doe")
                })
            });
        }

        /// <summary>
        /// Keeps the caller's refresh token and issues refreshed-N, where N is this call's count,
        /// so the first refresh returns refreshed-1 valid for AccessLifetime.
        /// </summary>
        public Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken)
        {
            Refreshes++;
            return Task.FromResult(RefreshAnswer?.Invoke() ?? new OidcRefreshResult
            {
                AccessToken = $"refreshed-{Refreshes}",
                RefreshToken = existingTokens.RefreshToken,
                AccessTokenExpiration = DateTimeOffset.Now + AccessLifetime
            });
        }

        public Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken) => Task.CompletedTask;
    }

    /// <summary>
    /// The gateway, answering the generated login and agency clients over HTTP: a sign-in gets the
    /// permissions in <see cref="Response"/>, or the refusal in <see cref="Refusal"/> with a 403.
    /// </summary>
    internal sealed class GatewayStandIn : HttpMessageHandler
    {
        /// <summary>
        /// This is the base address of every client, so recorded paths include the /gateway prefix,
        /// as in the "POST /gateway/v1/logout" that LoginTests looks for.
        /// </summary>
        public const string Url = "https://localhost:5001/gateway/";

        /// <summary>
        /// Each request as its method and path, in arrival order; it is locked because requests may
        /// arrive on several threads.
        /// </summary>
        public List<string> Calls { get; } = new();
        /// <summary>
        /// The deserialized body of each /v2/login request, in order.
        /// </summary>
        public List<LoginRequest> Requests { get; } = new();
        public LoginV2Response Response { get; set; } = Permitted();
        /// <summary>
        /// When not null, every login request is answered with this body and status 403, and
        /// Response is not sent.
        /// </summary>
        public V2LoginErrorResponse? Refusal { get; set; }
        /// <summary>
        /// Called with the last path segment of each /v1/agency/current/ request.
        /// </summary>
        public Action<string>? AgencySet { get; set; }

        public static LoginV2Response Permitted(LoginV2Permissions? permissions = null) => new()
        {
            Agencies = [new LoginAgency { Id = "north", Name = "North Police" }],
            Permissions = permissions ?? new LoginV2Permissions()
        };

        /// <summary>
        /// Passing false for disposeHandler means that disposing one client leaves this shared
        /// handler usable by the next.
        /// </summary>
        public T Client<T>(Func<HttpClient, T> create) => create(new HttpClient(this, false) { BaseAddress = new Uri(Url) });

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // AbsolutePath leaves out the query string, so the matching below ignores it.
            var path = request.RequestUri!.AbsolutePath;
            lock (Calls) Calls.Add($"{request.Method} {path}");
            if (path.EndsWith("/v2/login"))
            {
                // Reads the request body with Newtonsoft, the same serializer Reply uses for
                // answers.
                Requests.Add(JsonConvert.DeserializeObject<LoginRequest>(await request.Content!.ReadAsStringAsync(cancellationToken))!);
                return Refusal is { } refusal ? Reply(HttpStatusCode.Forbidden, refusal) : Reply(HttpStatusCode.OK, Response);
            }
            // The index [^1] takes the last segment, so a path ending in /v1/agency/current/north
            // passes "north". Every other path, logout included, gets an empty 200.
            if (path.Contains("/v1/agency/current/"))
                AgencySet?.Invoke(path.Split('/')[^1]);
            return new HttpResponseMessage(HttpStatusCode.OK);
        }

        private static HttpResponseMessage Reply(HttpStatusCode status, object body) =>
            new(status) { Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
    }

    /// <summary>The configuration part's server provisioning: done once <see cref="Arrive"/> is called.</summary>
    internal sealed class ProvisioningStandIn : ICodeTableService
    {
        /// <summary>
        /// RunContinuationsAsynchronously keeps the waiting login's continuation off the thread
        /// that calls Arrive, so Arrive returns before the login resumes.
        /// </summary>
        private readonly TaskCompletionSource _done = new(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// TrySetResult makes repeated calls harmless. Calling Arrive before StartAsync makes a
        /// host report provisioning as already done.
        /// </summary>
        public void Arrive() => _done.TrySetResult();
        public bool IsProvisioned() => _done.Task.IsCompleted;
        public Task WaitUntilProvisionedAsync(CancellationToken cancellationToken) => _done.Task.WaitAsync(cancellationToken);
        /// <summary>
        /// One table is reported outstanding until Arrive has been called, and none after it.
        /// </summary>
        public IReadOnlyCollection<string> OutstandingCodeTableNames => IsProvisioned() ? [] : ["Offences"];
        public Task AddCodeTableAsync(CodeTable codeTable) => Task.CompletedTask;
        public CodeTable? GetCodeTable(string codeTableId) => null;
        /// <summary>
        /// No code tables exist, so every lookup returns null.
        /// </summary>
        public Task<CodeTable?> GetCodeTableAsync(string codeTableId, CancellationToken cancellationToken) => Task.FromResult<CodeTable?>(null);
    }

    /// <summary>
    /// The configuration part's spec: none is stored yet unless <see cref="Available"/> is set; its
    /// core settings come when read.
    /// </summary>
    internal sealed class SpecStandIn : ISpecService
    {
        /// <summary>
        /// The same CoreSpec instance is returned on every read, so values a test sets on it reach
        /// the program.
        /// </summary>
        public CoreSpec Core { get; } = new();
        public bool Available { get; set; }
        /// <summary>
        /// Subscriptions are discarded, so no update is ever raised.
        /// </summary>
        public event EventHandler? SpecUpdated { add { } remove { } }
        public Task DownloadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        public Task<ISpecRoot> GetSpecAsync(CancellationToken cancellationToken = default) => Task.FromResult(Root());
        public Task WaitForAvailableSpecAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        /// <summary>
        /// Null until Available is set, whereas GetSpecAsync returns a spec either way.
        /// </summary>
        public ISpecRoot? AvailableSpec => Available ? Root() : null;
        /// <summary>
        /// The proxy answers the Core and PackageInfo getters by their accessor method names; every
        /// other member gets the proxy's default answer.
        /// </summary>
        private ISpecRoot Root() => Defaults<ISpecRoot>((m, _) => m.Name switch
        {
            "get_Core" => Core,
            "get_PackageInfo" => new PackageInfo(),
            _ => null
        });
        public bool HasSpec() => false;
        public bool HasFormatNotSupportedByServer() => false;
    }

    /// <summary>The Windows input monitor: <see cref="Touch"/> is the user touching the app.</summary>
    internal sealed class ActivityStandIn : IApplicationActivityMonitor
    {
        public event EventHandler<DateTime>? ActivityDetected;
        public DateTime LastActiveTime { get; private set; }
        /// <summary>
        /// Always active, so only ActivityDetected events from Touch tell the program about use.
        /// </summary>
        public bool IsActive => true;

        /// <summary>
        /// Sets LastActiveTime to local now first, then raises the event with that same value.
        /// </summary>
        public void Touch() => ActivityDetected?.Invoke(this, LastActiveTime = DateTime.Now);
    }

    /// <summary>
    /// Serves as both the device service and the device it reports, with a fixed id and an empty
    /// host info.
    /// </summary>
    private sealed class Device : IDeviceService, IDevice
    {
        public string Id => "device-1";
        public IHostInfo HostInfo { get; } = Defaults<IHostInfo>();
        public IDevice DeviceInfo => this;
        public Task<IDevice> GetDeviceInfoAsync(CancellationToken cancellationToken = default) => Task.FromResult<IDevice>(this);
        public Task RequestDeviceSetupAsync(bool canSkip) => Task.CompletedTask;
    }

    /// <summary>The clock of the program, whose foreground timers (a WPF dispatcher's) run on the thread pool.</summary>
    private sealed class NoDispatcherTimeProvider : ITimeProvider
    {
        /// <summary>
        /// Every member forwards to the system clock; only foreground timers differ from a plain
        /// TimeProvider.
        /// </summary>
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
        /// <summary>
        /// The priority is ignored: a foreground timer is an ordinary system timer whose callback
        /// runs on the thread pool.
        /// </summary>
        public ITimer CreateForegroundTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period, TimerPriority timerPriority = TimerPriority.Low) =>
            s_system.CreateTimer(callback, state, dueTime, period);
        /// <summary>
        /// The TimeProvider overload of Task.Delay, which here uses the system clock.
        /// </summary>
        public Task Delay(TimeSpan duration, CancellationToken cancellationToken) => Task.Delay(duration, s_system, cancellationToken);
        public Task<T> WaitAsync<T>(Task<T> task, TimeSpan timeout) => task.WaitAsync(timeout);
    }

    /// <summary>
    /// Reports no current package; the package properties return null.
    /// </summary>
    private sealed class NoPackage : IPackageSource
    {
        public bool HasCurrentPackage => false;
        public Package CurrentPackage => null!;
        public Package CurrentPackageFromPackageManager => null!;
    }

    /// <summary>The WPF dispatcher: every call already runs on the one "UI" thread of the test.</summary>
    private sealed class InlineDispatch : IUiDispatchService, IContinueOnUiTask, IAwaitable
    {
        /// <summary>
        /// ImmediateScheduler runs scheduled work at once on the calling thread.
        /// </summary>
        public IScheduler Scheduler => ImmediateScheduler.Instance;
        public bool IsRunningOnUiThread() => true;
        public void AssertIsRunningOnUiThread(string? message = null) { }
        /// <summary>
        /// Runs the action synchronously, so an exception reaches the caller directly instead of
        /// being stored in the returned task.
        /// </summary>
        public Task InvokeAsync(Action action, CancellationToken cancellationToken = default) { action(); return Task.CompletedTask; }
        public Task<TResult> InvokeAsync<TResult>(Func<TResult> func, CancellationToken cancellationToken = default) => Task.FromResult(func());
        public Task InvokeAsync(Func<Task> operation, CancellationToken cancellationToken = default) => operation();
        public Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> operation, CancellationToken cancellationToken = default) => operation();
        /// <summary>
        /// Returns itself as the awaitable: IsCompleted is true, so await goes on synchronously
        /// without switching threads.
        /// </summary>
        public IContinueOnUiTask SwitchToUiAsync() => this;
        /// <summary>
        /// The remaining switching calls throw NotSupportedException, so any code path that reaches
        /// them fails the test.
        /// </summary>
        public IContinueOnUiTask<TResult> SwitchToUiAsync<TResult>(TResult result) => throw new NotSupportedException();
        public IContinueOnUiTask ContinueOnUiAsync(Task task) => throw new NotSupportedException();
        public IContinueOnUiTask<TResult> ContinueOnUiAsync<TResult>(Task<TResult> task) => throw new NotSupportedException();
        public IAwaitable GetAwaiter() => this;
        public bool IsCompleted => true;
        public void GetResult() { }
        /// <summary>
        /// Runs the continuation immediately if an awaiter calls it.
        /// </summary>
        public void OnCompleted(Action continuation) => continuation();
    }

    /// <summary>A service of another part that these tests only need to answer with nothing.</summary>
    private static T Defaults<T>(Func<MethodInfo, object?[], object?>? answer = null) where T : class
    {
        // DispatchProxy.Create generates a T whose calls all go to Proxy.Invoke; the cast through
        // object is how Answer gets set on it.
        var proxy = DispatchProxy.Create<T, Proxy>();
        ((Proxy)(object)proxy).Answer = answer;
        return proxy;
    }

    public class Proxy : DispatchProxy
    {
        public Func<MethodInfo, object?[], object?>? Answer { get; set; }

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            // A non-null result from the Answer callback always wins. For a void method, the
            // callback's result is returned as is.
            var type = targetMethod!.ReturnType;
            var answer = Answer?.Invoke(targetMethod, args ?? []);
            if (answer is not null || type == typeof(void))
                return answer;
            if (type == typeof(Task))
                return Task.CompletedTask;
            // Task<X> gets Task.FromResult invoked with null, which reflection passes as
            // default(X), so Task<int> completes with 0 and Task<string> with null.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0])
                    .Invoke(null, [null]);
            // Other value types get a zeroed instance, such as false for bool; reference types get
            // null.
            return type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : null;
        }
    }
}
