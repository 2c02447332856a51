/*
 * Builds the dependency injection container that the records tests run against and drives a
 * session on it. The constructor deserializes the spec and layers in-memory settings over
 * appsettings.json. It fakes identity, device, tokens and the outside services, registers the real
 * infrastructure and records components, and lets the caller add or replace registrations before
 * building the provider. SignInAsync runs the start steps a send needs, since sends require a
 * started session. DisposeAsync ends that session before disposing the provider. DistributeAsync
 * hands a server change to the single processor registered for its type.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Pelravel.Responder.Core.Configuration.Internal.Spec;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.Media;
using Pelravel.Responder.Tests.Storage;
using Xunit;

namespace Pelravel.Responder.Tests.Records;

/// <summary>
/// One run of the program with the records part as the host registers it, over the form engine,
/// the media part, and the comms, gateway-client, distribution, pending-task and storage parts, in
/// a folder that outlives the host so that a second run sees what the first stored. What other
/// parts, Windows or the servers hand in is replaced: the gateway (a handler that answers by
/// route), the agency spec (read from the test's JSON as the configuration part reads it), features
/// and permissions, code tables, serial numbers, GIS, the device location, printing, preferences,
/// the current CAD incident, the signed-in officer on this device and install, and the network.
/// </summary>
internal sealed class RecordsTestHost : IAsyncDisposable
{
    /// <summary>
    /// Set only after every sign-in step has run, so DisposeAsync ends a session only when one was
    /// started.
    /// </summary>
    private bool _signedIn;

    public RecordsTestHost(string root, Gateway gateway, Action<IServiceCollection>? configure = null)
    {
        Gateway = gateway;
        var spec = new SpecRoot(JsonConvert.DeserializeObject<SpecDto>(RecordsSpecJson.Spec, NewtonsoftSerializerSettings.DefaultSettings())!);
        // The in-memory values come after appsettings.json, so they win for the same key. Retry
        // intervals of 0.1 and 0.2 seconds keep failed sends retrying well inside the ten-second
        // waits. Sends also require a started session and available comms.
        var configuration = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json")
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Records:BaseUrl"] = "https://localhost:5001/records/",
                ["Records:SaveRunner:Name"] = "SaveForm",
                ["Records:SendRunner:Name"] = "SendForm",
                ["Records:SendRunner:RequireSessionStarted"] = "true",
                ["Records:SendRunner:RequireAvailableComms"] = "true",
                ["Records:SendRunner:InitialRetryInterval"] = "PT0.1S",
                ["Records:SendRunner:MaxRetryInterval"] = "PT0.2S",
                ["Notes:BaseUrl"] = "https://localhost:5001/notes/",
                ["Notes:SaveRunner:Name"] = "SaveNote",
                ["Notes:SendRunner:Name"] = "SendNote",
                ["Notes:SendRunner:RequireSessionStarted"] = "true",
                ["Notes:SendRunner:RequireAvailableComms"] = "true",
                ["Notes:SendRunner:InitialRetryInterval"] = "PT0.1S",
            })
            .Build();
        var user = Fake.Of<IUser>(null, ("Id", "officer-1"), ("Username", "jdoe"));
        var identity = Fake.Of<IIdentitySource>(null, ("User", user));
        var device = Fake.Of<IDevice>(null, ("Id", "device-1"), ("HostInfo", Fake.Of<IHostInfo>(null, ("Description", "Car 12"))));
        var install = Fake.Of<IAppInstallInfo>(null, ("AppInstallId", "install-1"));
        // The token is valid and expires at DateTimeOffset.MaxValue, so it never counts as expired
        // during a test.
        var tokens = Fake.Of<IUserTokens>(null, ("AccessToken", "token"), ("IsAccessValid", true), ("EffectiveAccessTokenExpiration", DateTimeOffset.MaxValue));
        var services = new ServiceCollection().AddLogging();
        // Storage is rooted in the caller's folder. The real component groups are registered
        // before the fakes, and the container resolves the last registration for a service type,
        // so the fakes replace any real ones.
        StorageTestHost.AddStorage(services, root)
            .AddSingleton<IConfiguration>(configuration)
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddCommsInfrastructureComponents()
            .AddGatewayClientsComponents()
            .AddDistributionComponents()
            .AddDataModelComponents()
            .AddMediaComponents()
            .AddRecordsServiceComponents()
            .AddSingleton<Infrastructure.Util.Factory.IFactory<HttpMessageHandler>>(gateway)
            .AddSingleton<INetworkInfoService>(Network)
            .AddSingleton<IConnectionChecker>(Network)
            .AddSingleton(Fake.Of<IUserTokensSource>(null, ("GetTokens", Task.FromResult(tokens))))
            .AddSingleton(Fake.Of<IDeviceService>(null, ("DeviceInfo", device), ("GetDeviceInfoAsync", Task.FromResult(device))))
            .AddSingleton(Fake.Of<IAppInstallInfoService>(null, ("AppInstallationInfo", install)))
            .AddSingleton(Fake.Of<IApplicationInfo>(null, ("Version", "5.2")))
            .AddSingleton(identity)
            .AddSingleton(new Lazy<IIdentitySource>(() => identity))
            .AddSingleton(Fake.Of<ISpecService>(null, ("AvailableSpec", spec), ("GetSpecAsync", Task.FromResult<ISpecRoot>(spec))))
            .AddSingleton(Fake.Of<IFeatureService>(null, ("GetEnabledNoteType", NoteType.FullNote)))
            .AddSingleton(Fake.Of<IPermissionService>(null, ("AmsPermissions", Fake.Of<Core.Configuration.Services.Permissions.IAmsPermissions>(null, ("HasReadPermission", true)))))
            .AddSingleton(Fake.Of<ICodeTableService>())
            .AddSingleton(Fake.Of<ISerialNumbersService>())
            .AddSingleton(Fake.Of<IGisService>())
            .AddSingleton(Fake.Of<ILocationService>())
            .AddSingleton(Fake.Of<ICadAvailabilityService>())
            .AddSingleton(Fake.Of<IPrintService>())
            .AddSingleton(Fake.Of<IPrintItemRepository>())
            .AddSingleton(Fake.Of<IBarcodeImageGenerator>())
            .AddSingleton(Fake.Of<IUserPreferencesService>());
        // The caller's registrations are added last, so they override any earlier registration of
        // the same service.
        configure?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }

    public Gateway Gateway { get; }

    public MediaTestHost.ConnectedNetwork Network { get; } = new();

    /// <summary>
    /// GetRequiredService throws when the type is not registered, so a missing service fails the
    /// test at once.
    /// </summary>
    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>The program's start and sign-in, as the login session manager runs them.</summary>
    public async Task SignInAsync()
    {
        // Global storage is loaded first, then the session is started and the session storage is
        // loaded for the agency and officer names. The notifier's stages then run in order.
        await Get<IStorageManager>().LoadGlobalStorageAsync();
        await Get<IUserSessionService>().StartSessionAsync();
        await Get<IStorageManager>().LoadSessionStorageAsync("agency", "officer");
        var notifier = Get<ISessionAwareNotifier>();
        notifier.NotifySessionStarting();
        await notifier.NotifyLoadCoreAsync();
        await notifier.NotifyLoadAsync();
        await notifier.NotifyLoadProvisioningAwareAsync(default);
        notifier.NotifyLoadingComplete();
        notifier.NotifySessionStarted();
        // A successful comms outcome is reported, so send runners that require available comms can
        // run.
        Get<ICommsStatusManager>().NotifyCommsOperationOutcome(CommsOperationOutcome.Success);
        _signedIn = true;
    }

    /// <summary>
    /// Hands a change, as the server distributes it, to the processor registered for its type.
    /// </summary>
    public async Task DistributeAsync(string changeJson)
    {
        var change = new Change(JsonConvert.DeserializeObject<ChangeDetails>(changeJson)!);
        // Single throws unless exactly one registered processor supports the change's type.
        await Services.GetServices<IDistributionChangeProcessor>()
            .Single(processor => processor.SupportedTypes.Contains(change.Details.Type!.Value))
            .ProcessChangesAsync([change], default);
        // A failure the processor records on the change becomes a test failure here.
        Assert.Null(change.Exception);
    }

    /// <summary>Waits, up to ten seconds, until the condition holds.</summary>
    public static Task UntilAsync(Func<bool> condition) => MediaTestHost.UntilAsync(condition);

    public async ValueTask DisposeAsync()
    {
        // Teardown mirrors sign-in in reverse: the notifier is told the session is ending, the
        // session is ended, and then the session parts unload.
        if (_signedIn)
        {
            Get<ISessionAwareNotifier>().NotifySessionEnding();
            await Get<IUserSessionService>().EndSessionAsync();
            await Get<ISessionAwareNotifier>().NotifyUnloadAsync();
        }
        await Services.DisposeAsync();
    }

    /// <summary>
    /// A minimal change: it is never cancelled, its semaphore admits one holder at a time, and the
    /// processor sets Exception and Retryable on it. The linked token is the caller's own, because
    /// the change has no cancellation of its own.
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
}
