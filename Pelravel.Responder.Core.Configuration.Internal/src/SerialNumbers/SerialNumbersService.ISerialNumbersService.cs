/*
 * Hands out the next serial number from a named pool and schedules a refill when the pool runs low
 * or allocation fails. The pick happens under the lock; logging, refill requests and the
 * background save happen after the lock is released.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public partial class SerialNumbersService
{
    public string AllocateNextSerialNumber(
        string poolType)
    {
        // When allocation is disabled the call throws before the try, so no refill or save is
        // scheduled.
        if (!RequireSerialNumbers())
        {
            _logger.LogError("Requested serial number from pool type {poolType}, but serial number allocation is not enabled", poolType);
            throw new SerialNumberAllocationException(AllocationExceptionType.Permission);
        }

        try
        {
            var (serial, requiresUpdate, isPriority) = _lockSem.Run(() => AllocateNextSerialNumberUnsafe(poolType));

            using (_logger.NewScope(scope =>
                       scope.AddProperty("RequiresUpdate", requiresUpdate)
                           .AddProperty("IsPriority", isPriority)))
            {
                _logger.LogInformation(
                "Allocated serial number {serial} from pool type {poolType}.",
                serial, poolType);
            }

            if (requiresUpdate)
            {
                _serialNumberUpdateTask.RequestUpdate(isPriority);
            }

            return serial;
        }
        catch (SerialNumberAllocationException ex)
        {
            _serialNumberUpdateTask.RequestUpdate(true);

            _logger.LogError(ex, "Failed to get serial number for pool type: {poolType}.", poolType);
            throw;
        }
        catch (Exception ex)
        {
            _serialNumberUpdateTask.RequestUpdate(true);

            _logger.LogError(ex, "Failed to get serial number for pool type: {poolType}.", poolType);
            // Any other failure is logged and rethrown as an Unknown allocation error,
            // after a high-priority refill is requested.
            throw new SerialNumberAllocationException(AllocationExceptionType.Unknown);
        }
        finally
        {
            // Every attempt past the feature check schedules a background save, whether or not a
            // serial was taken.
            FireAndForgetSaveBatchesInSession();
        }
    }


    private AllocationResult AllocateNextSerialNumberUnsafe(
        string poolType)
    {
        if (poolType is null)
        {
            throw new SerialNumberAllocationException(AllocationExceptionType.PoolNotSpecified);
        }

        if (_currentBatches is null ||
            !_currentBatches.SerialNumberBatches.TryGetValue(poolType, out var batch))
        {
            throw new SerialNumberAllocationException(AllocationExceptionType.PoolMissing);
        }

        if (batch.SerialNumbers.Count == 0)
        {
            throw new SerialNumberAllocationException(AllocationExceptionType.PoolEmpty);
        }

        // Serials are taken from the front of the list, so they go out in the order they were
        // stored.
        var serial = batch.SerialNumbers[0];
        batch.SerialNumbers.RemoveAt(0);

        // Checked after removal: with MinimumBatchSize 5, taking one from 5 leaves 4, so a
        // normal-priority refill is requested; taking the last one leaves 0 and makes the refill
        // high priority.
        if (batch.IsBelowMinimumThreshold)
        {
            _logger.LogWarning(
                "Serial numbers for {poolType} have fallen below minimum threshold.\nMin:{MinimumBatchSize} Count:{Count}",
                poolType, batch.MinimumBatchSize, batch.SerialNumbers.Count);

            return new(serial, true, batch.SerialNumbers.Count == 0);
        }

        return new(serial);
    }
}
