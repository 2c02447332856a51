/*
 * Wraps the serial-number gateway client and logs each call around the same call on the wrapped
 * client. Short device id and serial number requests run inside a server log scope tagged with the
 * item type. Each logs a start entry, then either a success entry with the received data or a
 * failure entry with the exception before rethrowing, so callers see the same results and errors
 * as the inner client. Liveness checks pass straight through without logging, and the overloads
 * without a token forward CancellationToken.None.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public class LoggingSerialNumbersClient : LoggingClientBase, ISerialNumbersClient
{
    private readonly ISerialNumbersClient _child;

    /// <summary>
    /// Takes the concrete generated client but keeps it behind the interface. The base class
    /// receives the service name and the logger that _logger refers to.
    /// </summary>
    public LoggingSerialNumbersClient(SerialNumbersClient child, ILogger<LoggingSerialNumbersClient> logger)
        : base(LoggingServiceName.SerialNumbers, logger)
    {
        _child = child;
    }

    public Task LivenessGetAsync() => LivenessGetAsync(CancellationToken.None);

    public Task LivenessGetAsync(CancellationToken cancellationToken)
    {
        return _child.LivenessGetAsync(cancellationToken);
    }

    public Task<ShortDeviceIdResponse> GenerateShortDeviceIdAsync() =>
        GenerateShortDeviceIdAsync(CancellationToken.None);

    public async Task<ShortDeviceIdResponse> GenerateShortDeviceIdAsync(CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.ShortDeviceId)))
        {
            _logger.LogStartOperation("Getting short device id");
            try
            {
                ShortDeviceIdResponse response = await _child.GenerateShortDeviceIdAsync(cancellationToken);
                _logger.LogEndOperationSuccess("Received short device id {shortDeviceId}", response.Shortdeviceid);
                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting short device id");
                throw;
            }
        }
    }

    public Task<SerialNumbersResponse> RequestSerialNumbersAsync(SerialNumbersRequest body) =>
        RequestSerialNumbersAsync(body, CancellationToken.None);

    public async Task<SerialNumbersResponse> RequestSerialNumbersAsync(
        SerialNumbersRequest body,
        CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.SerialNumbers)))
        {
            _logger.LogStartOperation(
                "Requesting serial numbers with current: {currentBatches}",
                body.CurrentSerialBatches);
            try
            {
                SerialNumbersResponse response =
                    await _child.RequestSerialNumbersAsync(body, cancellationToken);
                // Each batch gets its own information entry before the summary count; a response
                // with no batches logs only the summary, with a count of zero.
                response.SerialNumberBatches.ForEach(LogSerialNumberBatch);
                _logger.LogEndOperationSuccess(
                    "Received {count} serial numbers batches",
                    response.SerialNumberBatches.Count);
                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error requesting serial numbers");
                throw;
            }
        }
    }

    private void LogSerialNumberBatch(SerialNumbersResponseBatch batch)
    {
        _logger.LogInformation(
            "Received serial number batch: {poolType}, {addSerialNumbers}, {removeSerialNumbers}, {minimumBatchSize}",
            batch.PoolType,
            batch.AddSerialNumbers,
            batch.RemoveSerialNumbers,
            batch.MinimumBatchSize);
    }
}
