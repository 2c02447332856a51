/*
 * Wraps the concrete DeviceSetupClient so that device-ID setup runs inside a server scope, with a
 * start entry and then a success or failure entry. The overload without a token passes
 * CancellationToken.None to the cancellable overload, so the logging has only one path.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.DeviceSetup;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public class LoggingDeviceSetupClient(
    DeviceSetupClient child,
    ILogger<LoggingDeviceSetupClient> logger) :
    LoggingClientBase(LoggingServiceName.Login, logger), IDeviceSetupClient
{
    private readonly DeviceSetupClient _child = child;
    public Task<DeviceSetupResponse> SetDeviceIdAsync(DeviceSetupRequest body)
    {
        return SetDeviceIdAsync(body, CancellationToken.None);
    }
    public async Task<DeviceSetupResponse> SetDeviceIdAsync(DeviceSetupRequest body, CancellationToken cancellationToken)
    {
        // The scope records only the item type, with no id. Neither the request body nor the
        // response appears in any entry.
        using (BeginServerScope(s => { s.GetItemOperation(ItemType.DeviceSetup); }))
        {
            _logger.LogStartOperation("Setting up device ID");
            try
            {
                var result = await _child.SetDeviceIdAsync(body, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully got device setup response");
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Failed to get device setup response");
                // After logging, the exception is rethrown unchanged, so callers see the original
                // exception and its stack trace.
                throw;
            }
        }
    }
}
