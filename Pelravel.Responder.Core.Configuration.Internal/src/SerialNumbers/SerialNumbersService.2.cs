/*
 * Hands out serial numbers from locally held pools and keeps those pools topped up from the
 * serial-number gateway. Allocation takes the first number of a pool under a one-slot semaphore.
 * It then saves the batches in the background and asks the pending update task for a refresh when
 * a pool falls below its minimum. The update task calls UpdateBatchesAsync, which sends the
 * current batches to the client, merges the response and persists it. All reads and writes of the
 * current batches go through the semaphore, and provisioning waiters are released through an
 * awaitable condition once batches are loaded or an update ends.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Internal.Context;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Repository;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public class SerialNumbersService : ISerialNumbersService, IServerProvisioningComponent, ISessionAware, ISerialNumberUpdater
{
    private readonly ILogger<SerialNumbersService> _logger;
    private readonly IUserSessionService _sessionService;
    private readonly ISerialNumbersClient _client;
    private readonly ISerialNumberBatchRepository _repository;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IDeviceService _deviceService;
    private readonly IApplicationInfo _applicationInfo;
    /// <summary>
    /// Single-slot lock guarding _currentBatches; every method named Unsafe expects to run while it
    /// is held.
    /// </summary>
    private readonly SemaphoreSlim _lockSem = new(1, 1);
    private readonly AwaitableCondition _provisionedAwaitableCondition;
    private readonly IPendingTaskRunner _serialNumberUpdateTaskRunner;
    private readonly ISerialNumbersUpdatePendingTask _serialNumberUpdateTask;
    private readonly IFeatureService _featureService;
    /// <summary>
    /// Starts as an empty set, becomes null after UnloadCore, and is replaced by a load or
    /// recreated by the next update.
    /// </summary>
    private SavedSerialNumberBatches? _currentBatches = new();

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
        _provisionedAwaitableCondition = new AwaitableCondition();
        _serialNumberUpdateTaskRunner = pendingTaskRunnerFactory.Create(settings.Value.UpdateRunner);
        _serialNumberUpdateTask = serialNumbersUpdateTask;
        _featureService = featureService;

        // Gives this instance to the update task, so each run of that task calls back into
        // UpdateBatchesAsync.
        _serialNumberUpdateTask.Initialise(this);
    }

    public string AllocateNextSerialNumber(string poolType)
    {
        // Thrown before the try block, so a permission failure neither requests an update nor
        // saves the batches.
        if (!HasPermissions())
        {
            throw new SerialNumberAllocationException(AllocationExceptionType.NoPermission);
        }

        try
        {
            // Only the lookup and removal run under the lock; logging and update requests happen
            // after it is released.
            var result = _lockSem.Run(() => AllocateNextSerialNumberUnsafe(poolType));

            using (_logger.NewScope(s => s
                .AddProperty("RequiresUpdate", result.RequiresUpdate)
                .AddProperty("IsPriority", result.IsPriority)))
            {
                _logger.LogInformation("Allocated serial number {serial} from pool type {poolType}.", result.Serial, poolType);
            }

            if (result.RequiresUpdate)
            {
                // Set when the pool dropped below its minimum, with priority when the pool is now
                // empty.
                _serialNumberUpdateTask.RequestUpdate(result.IsPriority);
            }

            return result.Serial;
        }
        catch (SerialNumberAllocationException ex) // Rethrow
        {
            // Every allocation failure, such as a missing or empty pool, requests a priority
            // update before the exception is rethrown unchanged.
            _serialNumberUpdateTask.RequestUpdate(isPriority: true);
            _logger.LogError(ex, "Failed to get serial number for pool type: {poolType}.", poolType);
            throw;
        }
        catch (Exception ex)
        {
            _serialNumberUpdateTask.RequestUpdate(isPriority: true);
            _logger.LogError(ex, "Failed to get serial number for pool type: {poolType}.", poolType);
            // Any other exception is logged and replaced by an UnknownError allocation exception,
            // so callers only see one exception type.
            throw new SerialNumberAllocationException(AllocationExceptionType.UnknownError);
        }
        finally
        {
            // Runs on success and failure alike, so the batches are saved even when no number was
            // removed.
            FireAndForgetSaveBatchesInSession();
        }
    }

    public record AllocationResult(string Serial, bool RequiresUpdate, bool IsPriority)
    {
        /// <summary>
        /// Shorthand for a result that needs no update and no priority.
        /// </summary>
        public AllocationResult(string serial) : this(serial, false, false)
        {
            Serial = serial;
        }
    }

    /// <summary>
    /// Must run under _lockSem. Throws separate allocation errors for a null pool type, no loaded
    /// batches or an unknown pool, and an empty pool.
    /// </summary>
    private AllocationResult AllocateNextSerialNumberUnsafe(string poolType)
    {
        if (poolType == null)
        {
            throw new SerialNumberAllocationException(AllocationExceptionType.InvalidArgument);
        }

        if (_currentBatches == null || !_currentBatches.SerialNumberBatches.TryGetValue(poolType, out var batch))
        {
            throw new SerialNumberAllocationException(AllocationExceptionType.NoSerialBatchForPool);
        }

        if (batch.SerialNumbers.Count == 0)
        {
            throw new SerialNumberAllocationException(AllocationExceptionType.PoolIsEmpty);
        }

        // Numbers are consumed from the front of the list, in their saved order.
        var serial = batch.SerialNumbers[0];
        batch.SerialNumbers.RemoveAt(0);

        if (batch.IsBelowMinimumThreshold)
        {
            _logger.LogWarning($"Serial numbers for {{{nameof(poolType)}}} have fallen below minimum threshold.\nMin:{{{nameof(batch.MinimumBatchSize)}}} Count:{{{nameof(batch.SerialNumbers.Count)}}}",
                poolType, batch.MinimumBatchSize, batch.SerialNumbers.Count);

            // Example: minimum 5 with 5 numbers left; taking one leaves 4, so an update is needed
            // but not priority. With 1 left, taking it leaves 0, so the update is priority.
            return new AllocationResult(serial, RequiresUpdate: true, IsPriority: batch.SerialNumbers.Count == 0);
        }

        return new AllocationResult(serial);
    }

    /// <summary>
    /// The request is built under the lock but the network call runs outside it, so allocation can
    /// continue during the download. The merge and save then run under the lock.
    /// </summary>
    public async Task UpdateBatchesAsync(CancellationToken token)
    {
        try
        {
            var result = await RequestNewBatchesAsync(token);
            await _lockSem.RunAsync(() => UpdateCurrentBatchesUnsafeAsync(result), token);
            CompleteProvisioning();
        }
        catch (OperationCanceledException) // Task was cancelled
        {
            // Cancellation resets the provisioning condition through CancelAndReset instead of
            // setting it.
            ResetProvisioning();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to download serial number batches.");
            // A failure still sets the provisioning condition so waiters are released, then the
            // exception propagates to the caller.
            CompleteProvisioning();
            throw;
        }
    }

    /// <summary>
    /// When the repository returns null, the current batches stay as they were and provisioning is
    /// not completed.
    /// </summary>
    public async Task LoadCoreAsync()
    {
        var batches = await _repository.TryGetAsync();
        await _lockSem.RunAsync(() => SetCurrentBatchesUnsafe(batches));
    }

    private Task<SerialNumbersResponse> RequestNewBatchesAsync(CancellationToken token)
    {
        // The lock is held only while the request is built, not during the client call.
        var request = _lockSem.Run(GenerateRequestUnsafe);
        return _client.RequestSerialNumbersAsync(request, token);
    }

    private void SetCurrentBatchesUnsafe(SavedSerialNumberBatches? batches)
    {
        if (batches != null)
        {
            _currentBatches = batches;
            _currentBatches.SerialNumberBatches.Values.ForEach(LogSerialNumberBatch);
            _logger.LogInformation("Got total of {count} current serial number batches from repository", _currentBatches.SerialNumberBatches.Count);
            CompleteProvisioning();
        }
    }

    private void LogSerialNumberBatch(SavedSerialNumberBatch batch)
    {
        _logger.LogInformation("Got serial number batch from repository: {poolType}, {serialNumbers}, {minimumBatchSize}, {isBelowMinimumThreshold}",
            batch.PoolType, batch.SerialNumbers, batch.MinimumBatchSize, batch.IsBelowMinimumThreshold);
    }

    private async Task UpdateCurrentBatchesUnsafeAsync(SerialNumbersResponse result)
    {
        // Recreates the set when UnloadCore has set it to null.
        if (_currentBatches == null)
        {
            _currentBatches = new SavedSerialNumberBatches();
        }

        _currentBatches.UpdateFromResponseBatches(result.SerialNumberBatches);

        // Saved while the lock is still held, so no allocation changes the batches during the
        // write.
        await _repository.PutAsync(_currentBatches);
    }

    private SerialNumbersRequest GenerateRequestUnsafe()
    {
        // With no batches loaded, an empty batch list is sent.
        var request = new SerialNumbersRequest
        {
            DeviceType = SerialNumbersRequestDeviceType.Mobile,
            DeviceId = _deviceService.Device.Id,
            AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
            SoftwareVersion = _applicationInfo.Version,
            CurrentSerialBatches = _currentBatches?.ToRequestBatches() ?? new List<SerialNumbersRequestBatch>()
        };

        return request;
    }

    private void FireAndForgetSaveBatchesInSession()
    {
        // The save is started through the session service and is not awaited by the allocation.
        _sessionService.FireAndForgetInSession(SaveBatchesAsync);
    }

    private async Task SaveBatchesAsync(CancellationToken token)
    {
        try
        {
            // Save errors are only logged, never rethrown to the session.
            await _lockSem.RunAsync(() => _repository.PutAsync(_currentBatches), token);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "An error occurred saving the current serial number batches.");
        }
    }

    private void CompleteProvisioning()
    {
        _provisionedAwaitableCondition.Set();
    }

    private void ResetProvisioning()
    {
        _provisionedAwaitableCondition.CancelAndReset();
    }

    /// <summary>
    /// Each call with permission also adds the update task to its runner. Without permission the
    /// service counts as provisioned.
    /// </summary>
    public bool IsProvisioned()
    {
        if (HasPermissions())
        {
            _serialNumberUpdateTaskRunner.Add(_serialNumberUpdateTask);
            // Holding at least one pool counts as provisioned, even if that pool has no numbers
            // left.
            return HasValidBatches();
        }

        return true;
    }

    public Task WaitUntilProvisionedAsync(CancellationToken cancellationToken)
    {
        if (HasPermissions())
        {
            // With no pools held, a priority update is requested and the wait lasts until a load
            // or update sets the condition. Otherwise a normal refresh is requested and the
            // condition is set at once.
            if (!HasValidBatches())
            {
                _serialNumberUpdateTask.RequestUpdate(isPriority: true);
            }
            else
            {
                _serialNumberUpdateTask.RequestUpdate();
                CompleteProvisioning();
            }
        }
        else
        {
            CompleteProvisioning();
        }

        return _provisionedAwaitableCondition.WaitUntilCompleteAsync(cancellationToken);
    }

    private bool HasPermissions()
    {
        // Allocation is allowed only when incident forms can be created.
        return _featureService.IsFormCreatable(FormCategory.Incident);
    }

    private bool HasValidBatches()
    {
        return _lockSem.Run(HasValidBatchesUnsafe);
    }

    private bool HasValidBatchesUnsafe()
    {
        return _currentBatches != null && _currentBatches.SerialNumberBatches.Count > 0;
    }

    public void UnloadCore()
    {
        _lockSem.Run(UnloadCoreUnsafe);
    }

    /// <summary>
    /// Clears the runner's tasks, resets provisioning and drops the batches, all while the caller
    /// holds the lock.
    /// </summary>
    private void UnloadCoreUnsafe()
    {
        _serialNumberUpdateTaskRunner.Clear();
        ResetProvisioning();
        _currentBatches = null;
    }
}
