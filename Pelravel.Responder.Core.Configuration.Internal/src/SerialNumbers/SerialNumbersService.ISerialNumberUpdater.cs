/*
 * Fetches, merges, loads and saves the serial-number pools. An update builds a request from the
 * current pools under the lock, calls the server outside it, then takes the lock again to merge
 * the reply and write it to the repository.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;
using Pelravel.Responder.Infrastructure.Util.Extensions;


namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public partial class SerialNumbersService
{
    public async Task UpdateBatchesAsync(
        CancellationToken token)
    {        
        try
        {            
            // The network call runs without holding the lock, so allocations can continue while
            // the request is in flight.
            var result = await RequestNewBatchesAsync(token);
            await _lockSem.RunAsync(() => UpdateCurrentBatchesUnsafeAsync(result), token);       
            CompleteProvisioning();      
        }
        catch (OperationCanceledException)
        {
            // Cancellation resets the provisioning condition rather than setting it, so waiters
            // are not told provisioning finished.
            ResetProvisioning();
        }
        catch (Exception ex)
        {
            _logger.LogError(
                ex, 
                "Failed to download serial number batches.");

            // The condition is still set on failure so callers of WaitUntilProvisionedAsync are
            // released; the exception is then rethrown to whoever ran the pending task.
            CompleteProvisioning();
            throw;
        }
    }
        

    /// <summary>
    /// When nothing is saved, the in-memory state is left untouched and provisioning is not marked
    /// complete.
    /// </summary>
    public async Task LoadCoreAsync()
    {
        var batches = await _repository.TryGetAsync();
        await _lockSem.RunAsync(() => SetCurrentBatchesUnsafe(batches));
    }



    private Task<SerialNumbersResponse> RequestNewBatchesAsync(
        CancellationToken token)
    {
        var request = _lockSem.Run(GenerateRequestUnsafe);
        return _client.RequestSerialNumbersAsync(request, token);
    }


    private void SetCurrentBatchesUnsafe(
        SavedSerialNumberBatches? batches)
    {
        if (batches is null)
        {
            return;
        }

        _currentBatches = batches;

        _currentBatches.SerialNumberBatches.Values
            .ForEach(LogSerialNumberBatch);

        _logger.LogInformation(
            "Got total of {count} current serial number batches from repository",
            _currentBatches.SerialNumberBatches.Count);

        // Any saved copy counts as provisioned, even one with no pools.
        CompleteProvisioning();
    }

    private void LogSerialNumberBatch(
        SavedSerialNumberBatch batch)
    {
        _logger.LogInformation(
            "Got serial number batch from repository: {poolType}, {serialNumbers}, {minimumBatchSize}, {isBelowMinimumThreshold}",
            batch.PoolType, batch.SerialNumbers, batch.MinimumBatchSize, batch.IsBelowMinimumThreshold);
    }


    private async Task UpdateCurrentBatchesUnsafeAsync(
        SerialNumbersResponse result)
    {
        // Recreates the set if it was unloaded while the request was in flight.
        _currentBatches ??= new SavedSerialNumberBatches();
        _currentBatches.UpdateFromResponseBatches(result.SerialNumberBatches);

        // Saved inside the lock so the stored copy matches the merged in-memory state.
        await _repository.PutAsync(_currentBatches);
    }


    /// <summary>
    /// Sends the serials currently held for each pool; the server's reply is applied to them as
    /// removals and additions.
    /// </summary>
    private SerialNumbersRequest GenerateRequestUnsafe() =>
        new()
        {
            DeviceType = SerialNumbersRequestDeviceType.Number2,
            DeviceId = _deviceService.DeviceInfo.Id,
            AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
            SoftwareVersion = _applicationInfo.Version,
            CurrentSerialBatches = _currentBatches?.ToRequestBatches() ?? new List<SerialNumbersRequestBatch>()
        };        


    private void FireAndForgetSaveBatchesInSession()
    {
        _sessionService.FireAndForgetInSession(SaveBatchesAsync);
    }

    private async Task SaveBatchesAsync(
        CancellationToken token)
    {
        try
        {
            // Save errors are only logged, so a failed save never reaches the allocation that
            // triggered it.
            await _lockSem.RunAsync(() => _repository.PutAsync(_currentBatches), token);
        }
        catch (Exception ex)
        {
            _logger.LogError(
                ex, 
                "An error occurred saving the current serial number batches.");
        }
    }
}
