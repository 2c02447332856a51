/*
 * Keeps the device's serial-number pools in memory, hands out numbers from them, and keeps them
 * topped up through a pending task that calls back into this service to fetch more from the server
 * and save them. One semaphore guards the pool state across every part of the class. A resettable
 * awaitable condition tells callers when provisioning is done. The constructor links the update
 * task to this instance, so the task can only run once construction has finished.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Internal.Context;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Repository;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public partial class SerialNumbersService : ISerialNumbersService, IServerProvisioningComponent, ISessionAware, ISerialNumberUpdater
{
    private readonly ILogger<SerialNumbersService> _logger;
    private readonly IUserSessionService _sessionService;
    private readonly ISerialNumbersClient _client;
    private readonly ISerialNumberBatchRepository _repository;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IDeviceService _deviceService;
    private readonly IApplicationInfo _applicationInfo;
    /// <summary>
    /// Single-slot semaphore that serialises every read and write of _currentBatches; it is not
    /// reentrant, so a method already holding it must not call one that takes it again.
    /// </summary>
    private readonly SemaphoreSlim _lockSem;
    /// <summary>
    /// Set once batches are loaded, fetched or not needed; reset on cancellation and unload so
    /// later waiters block again.
    /// </summary>
    private readonly AwaitableCondition _provisionedAwaitableCondition;    
    private readonly IPendingTaskRunner _serialNumberUpdateTaskRunner;
    private readonly ISerialNumbersUpdatePendingTask _serialNumberUpdateTask;
    private readonly IFeatureService _featureService;
    /// <summary>
    /// Starts as an empty set, becomes null only after unload, and is replaced wholesale when a
    /// saved copy is loaded.
    /// </summary>
    private SavedSerialNumberBatches? _currentBatches;


    public SerialNumbersService(
        ILogger<SerialNumbersService> logger,
        IUserSessionService sessionService,
        ISerialNumbersClient client,
        ISerialNumberBatchRepository repository,
        IAppInstallInfoService appInstallInfoService,
        IDeviceService deviceService,
        IApplicationInfo applicationInfo,
        IPendingTaskRunnerFactory pendingTaskRunnerFactory,
        ISerialNumbersUpdatePendingTask serialNumbersUpdateTask,
        IOptions<SerialNumbersSettings> settings,
        IFeatureService featureService)
    {
        _logger = logger;
        _sessionService = sessionService;
        _client = client;
        _repository = repository;
        _appInstallInfoService = appInstallInfoService;
        _deviceService = deviceService;
        _applicationInfo = applicationInfo;
        _lockSem = new SemaphoreSlim(1, 1);
        _currentBatches = new SavedSerialNumberBatches();
        _provisionedAwaitableCondition = new AwaitableCondition();
        _serialNumberUpdateTaskRunner = pendingTaskRunnerFactory.Create(settings.Value.UpdateRunner);
        _serialNumberUpdateTask = serialNumbersUpdateTask;
        _featureService = featureService;

        _serialNumberUpdateTask.Initialise(this);
    }
}
