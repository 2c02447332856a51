/*
 * Builds a service provider with the distribution and identity registrations over the database of
 * a StorageTestHost rooted in a new temp folder, and exposes the replaced parts so a test can
 * drive changes through them. A test builds the host with its processors and calls SignInAsync
 * before it uses the change, status or repository services. It may sign out and in again, and
 * disposes the host last, which tears down the provider, then the storage, then the folder.
 * PushedStream feeds streaming responses to whatever handlers the components register, and
 * WaitUntil polls for effects that happen in the background. The two processor classes log what
 * the base classes ask of them into a shared queue, with hooks for failures, held updates and
 * failing batches.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using Pelravel.Responder.Core.Distribution.Internal.Services.Changes;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Tests.Comms;
using Pelravel.Responder.Tests.PendingTask;
using Pelravel.Responder.Tests.Storage;

namespace Pelravel.Responder.Tests.Distribution;

/// <summary>
/// The distribution part as the host registers it, with the identity part and the plain storage of
/// StorageTestHost in a test folder. What other parts hand in is replaced: the stream (a register
/// that the test pushes responses through), the comms status (a switch), the distribution client
/// (the generated client at the address that the part registers, on a scripted gateway) and the
/// processors (recording ones, built on the part's own base classes).
/// </summary>
internal sealed class DistributionTestHost : IAsyncDisposable
{
    /// <summary>
    /// The field initializer creates the folder before the constructor hands it to the storage
    /// host; DisposeAsync deletes it with everything in it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-distribution-").FullName;
    private readonly StorageTestHost _storage;
    /// <summary>
    /// Global storage is loaded only on the first sign-in, because sign-out unloads just the
    /// session storage.
    /// </summary>
    private bool _globalLoaded;

    /// <summary>
    /// Each processor is registered as a singleton under IDistributionChangeProcessor, the static
    /// type of the array, so resolving that service as a collection returns every one of them.
    /// </summary>
    public DistributionTestHost(params IDistributionChangeProcessor[] processors)
    {
        _storage = new StorageTestHost(_root, "None");
        // The retry backoff starts at PT0.1S, an ISO 8601 duration of a tenth of a second, with
        // MaxIterations set to 5.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Distribution:BaseUrl"] = "https://localhost:5001/distribution/",
            ["Distribution:RetryBackoff:InitialIntervalDuration"] = "PT0.1S",
            ["Distribution:RetryBackoff:MaxIterations"] = "5",
        }).Build();

        // Comms, Stream and Gateway are property initializers, which run before this constructor
        // body, so they are already built when registered here. The object database is the
        // instance from the storage host's own provider, so both providers share one store. The
        // distribution client is transient: each resolution wraps the scripted Gateway handler in
        // a new HttpClient whose base address comes from the one IBaseAddressConfig for
        // IDistributionClient, and Single throws if there is none or more than one.
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddIdentityInfrastructureComponents()
            .AddDistributionComponents()
            .AddSingleton(_storage.Services.GetRequiredService<IObjectDatabase>())
            .AddSingleton<ICommsStatusManager>(Comms)
            .AddSingleton<IStreamingResponseRegister>(Stream)
            .AddTransient<IDistributionClient>(provider => new DistributionClient(new HttpClient(Gateway)
            {
                BaseAddress = new Uri(provider.GetServices<IBaseAddressConfig>()
                    .Single(config => config.ClientType == typeof(IDistributionClient)).GetBaseAddress(provider)),
            }))
            .AddServiceFactory<IDistributionClient>();
        foreach (var processor in processors)
            services.AddSingleton(processor);
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }
    public PendingTaskTestHost.CommsSwitch Comms { get; } = new();
    public PushedStream Stream { get; } = new();
    public CommsTestHost.ScriptedServer Gateway { get; } = new();
    /// <summary>
    /// These three resolve from the provider on each access rather than keeping the service.
    /// </summary>
    public IDistributionChangeService Changes => Services.GetRequiredService<IDistributionChangeService>();
    public IDistributionStatusService Status => Services.GetRequiredService<IDistributionStatusService>();
    public IDistributionChangesRepository Stored => Services.GetRequiredService<IDistributionChangesRepository>();

    /// <summary>
    /// Opens the storage, starts the user session and loads the session-aware components, as
    /// sign-in does; the start-up resolves the required components.
    /// </summary>
    public async Task SignInAsync()
    {
        if (!_globalLoaded)
            await _storage.Manager.LoadGlobalStorageAsync();
        _globalLoaded = true;
        // Session storage is loaded before the session starts, and load-core is notified before
        // session-started; SignOutAsync unwinds these steps in reverse.
        await _storage.Manager.LoadSessionStorageAsync("agency", "alice");
        await Services.GetRequiredService<IUserSessionService>().StartSessionAsync();
        var notifier = Services.GetRequiredService<ISessionAwareNotifier>();
        await notifier.NotifyLoadCoreAsync();
        notifier.NotifySessionStarted();
        // Enumerating with ToList constructs every IRequiredComponent; the list itself is
        // discarded.
        Services.GetServices<IRequiredComponent>().ToList();
    }

    /// <summary>
    /// Core components unload first, then the session ends, then the session storage is unloaded;
    /// the global storage stays loaded for a later sign-in.
    /// </summary>
    public async Task SignOutAsync()
    {
        await Services.GetRequiredService<ISessionAwareNotifier>().NotifyUnloadCoreAsync();
        await Services.GetRequiredService<IUserSessionService>().EndSessionAsync();
        await _storage.Manager.UnloadSessionStorageAsync();
    }

    /// <summary>
    /// The provider goes first so components stop using the database before the storage host is
    /// disposed and the folder is removed recursively.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await Services.DisposeAsync();
        _storage.Dispose();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Sets Url, Index and TypeString from the arguments; category defaults to User and operation
    /// to UPDATE.
    /// </summary>
    public static ChangeDetails Change(string url, string index, string type, AudienceCategory category = AudienceCategory.User,
        ChangeOperation operation = ChangeOperation.UPDATE) => new()
    {
        Url = url, Index = index, TypeString = type, Category = category, Operation = operation,
    };

    /// <summary>
    /// Polls every 20 ms until the condition holds. The counter counts only the delays, so with a
    /// condition that never holds it checks at 0, 20, … 5000 and 5020 ms and throws
    /// TimeoutException after 251 delays, a little over five seconds.
    /// </summary>
    public static async Task WaitUntil(Func<bool> condition)
    {
        for (var waited = 0; !condition(); waited += 20)
        {
            if (waited > 5000)
                throw new TimeoutException();
            await Task.Delay(20);
        }
    }

    /// <summary>
    /// Each handler from RegisterForResponse is wrapped to take any StreamingResponse, act only on
    /// its own type T and return a completed task for others; the handler always gets a default
    /// cancellation token.
    /// </summary>
    internal sealed class PushedStream : IStreamingResponseRegister
    {
        private readonly List<Func<StreamingResponse, Task>> _handlers = new();

        public void RegisterForResponse<T>(StreamingResponseHandler<T> responseHandler) where T : StreamingResponse =>
            _handlers.Add(response => response is T typed ? responseHandler(typed, default) : Task.CompletedTask);

        /// <summary>
        /// Runs every registered handler on the response and completes when all of them have; when
        /// no handler matches, it completes at once.
        /// </summary>
        public Task PushAsync(StreamingResponse response) => Task.WhenAll(_handlers.Select(handler => handler(response)));
    }

    /// <summary>
    /// A processor of one resource type, keyed by url and index, that writes "type:url@index" to a
    /// shared log for each update or delete. Scripted failures are thrown by the next downloads, and
    /// a gate holds the next update until it is opened or the change is cancelled.
    /// </summary>
    internal class RecordingProcessor(ResourceType type, ConcurrentQueue<string> log)
        : BaseKeyedDownloadDistributionChangeProcessor<string, string>(NullLogger.Instance, type, ItemType.DistributionChange)
    {
        /// <summary>
        /// Each queued exception is thrown by one download, in order; once the queue is empty,
        /// downloads succeed.
        /// </summary>
        public Queue<Exception> Failures { get; } = new();
        /// <summary>
        /// The test sets this to hold the next update; the processor clears it on use, so one gate
        /// holds one update.
        /// </summary>
        public TaskCompletionSource? Gate { get; set; }
        /// <summary>
        /// Keeps the cancellation token of each held update, so a test can see whether the held
        /// change was cancelled.
        /// </summary>
        public List<CancellationToken> Held { get; } = new();

        /// <summary>
        /// Url and Index joined by @; url "a" with index "1" gives the key "a@1".
        /// </summary>
        protected override string? ExtractKey(ChangeDetails changeDetails) => changeDetails.Url + "@" + changeDetails.Index;

        /// <summary>
        /// The dto is the key itself, so a successful update for the key above logs the resource
        /// type, a colon and "a@1".
        /// </summary>
        protected override Task<string?> DownloadDtoAsync(string key, CancellationToken cancellationToken) =>
            Failures.TryDequeue(out var failure) ? Task.FromException<string?>(failure) : Task.FromResult<string?>(key);

        protected override async Task UpdateModelAsync(string key, string? dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken)
        {
            // The gate is taken and cleared before the await, so updates that arrive while it is
            // held pass straight through. Waiting with the change's token means a cancellation
            // throws OperationCanceledException and the held update is never logged.
            if (Gate is { } gate)
            {
                Gate = null;
                Held.Add(cancellationToken);
                await gate.Task.WaitAsync(cancellationToken);
            }
            log.Enqueue($"{ResourceType}:{dto}");
        }

        protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
        {
            // Logs "delete " and then the key after the resource type, so a delete of a@1 is told
            // apart from an update of it.
            log.Enqueue($"{ResourceType}:delete {key}");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// A processor that downloads in batches, logging each batch and each single download.
    /// </summary>
    internal sealed class BatchedProcessor(ConcurrentQueue<string> log, bool batchFails)
        : BaseKeyedBatchedDownloadDistributionChangeProcessor<string, string>(NullLogger.Instance, ResourceType.CodeTable, ItemType.DistributionChange)
    {
        /// <summary>
        /// Changes are keyed by Url alone, so two changes with the same url and different indexes
        /// share one key.
        /// </summary>
        protected override string? ExtractKey(ChangeDetails changeDetails) => changeDetails.Url;

        /// <summary>
        /// The dto is the key itself, so each downloaded item maps straight back to the key it was
        /// asked for.
        /// </summary>
        protected override string ExtractKey(string dto) => dto;

        protected override Task<IEnumerable<string>> DownloadDtoBatchAsync(IReadOnlyCollection<string> keys, CancellationToken cancellationToken)
        {
            // Keys are sorted before logging so the entry does not depend on the order the keys
            // arrive in; keys b and a log "batch a,b".
            log.Enqueue("batch " + string.Join(",", keys.Order()));
            // The batch is logged before the failure, and the IOException is thrown from the
            // method itself rather than returned as a faulted task.
            return batchFails ? throw new IOException() : Task.FromResult<IEnumerable<string>>(keys);
        }

        protected override Task<string?> DownloadDtoAsync(string key, CancellationToken cancellationToken)
        {
            // Single downloads are logged apart from batches, so a test can see which keys were
            // fetched one by one.
            log.Enqueue("single " + key);
            return Task.FromResult<string?>(key);
        }

        /// <summary>
        /// Models are not kept; this processor is observed only through its log.
        /// </summary>
        protected override Task UpdateModelAsync(string key, string? dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken) =>
            Task.CompletedTask;

        protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
