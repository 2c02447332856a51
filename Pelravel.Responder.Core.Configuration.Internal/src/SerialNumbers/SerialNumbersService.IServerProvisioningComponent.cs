/*
 * Answers whether the device has serial-number pools ready and lets callers wait for that. It
 * schedules a refill through the pending task whenever pools are required.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public partial class SerialNumbersService
{

    public bool IsProvisioned()
    {
        if (!RequireSerialNumbers())
        {
            return true;
        }

        // Each check queues the update task on the runner, so polling keeps a refill scheduled.
        _serialNumberUpdateTaskRunner.Add(_serialNumberUpdateTask);
        // True when at least one pool exists, even if every pool's list is empty.
        return HasValidBatches();
    }



    public Task WaitUntilProvisionedAsync(
        CancellationToken cancellationToken)
    {
        if (RequireSerialNumbers())
        {
            if (!HasValidBatches())
            {
                // No pools yet: ask for a high-priority fetch and leave the condition unset until
                // that fetch finishes.
                _serialNumberUpdateTask.RequestUpdate(true);
            }
            else
            {
                _serialNumberUpdateTask.RequestUpdate(false);
                // Pools exist: refill in the background at normal priority but release waiters
                // now.
                CompleteProvisioning();
            }
        }
        else
        {
            CompleteProvisioning();
        }

        return _provisionedAwaitableCondition.WaitUntilCompleteAsync(cancellationToken);
    }


    private bool RequireSerialNumbers()
    {
        return _featureService.IsSerialNumberAllocationEnabled();
    }


    private void CompleteProvisioning() =>
        _provisionedAwaitableCondition.Set();


    private void ResetProvisioning() =>
        _provisionedAwaitableCondition.CancelAndReset();


    private bool HasValidBatches() =>
        _lockSem.Run(HasValidBatchesUnsafe);

    private bool HasValidBatchesUnsafe() =>
        _currentBatches is not null &&
        _currentBatches.SerialNumberBatches.Count > 0;

    public void UnloadCore() => 
        _lockSem.Run(UnloadCoreUnsafe);

    private void UnloadCoreUnsafe()
    {
        // Clears queued work and drops the pools, so allocations fail with PoolMissing until pools
        // are loaded or fetched again.
        _serialNumberUpdateTaskRunner.Clear();
        ResetProvisioning();
        _currentBatches = null;
    }
}
