/*
 * Wraps the location service client using the same pattern as the evidence wrapper. Overloads
 * without a token pass CancellationToken.None, and each token overload opens a server scope, logs
 * a start entry, awaits the inner client, then logs success or the exception and rethrows it. The
 * liveness check is different: its call is handed as a delegate to a helper from the base class.
 * No message includes coordinates, addresses or request fields, only the name of the operation.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public partial class LoggingLocationClient : LoggingClientBase, ILocationClient
{
    /// <summary>
    /// The inner client performs every request. This wrapper returns its results and exceptions
    /// unchanged.
    /// </summary>
    private readonly ILocationClient _child;

    /// <summary>
    /// Takes the concrete client but stores it as the interface. It gives the base class the
    /// location service name along with the logger.
    /// </summary>
    public LoggingLocationClient(LocationClient child, ILogger<LoggingLocationClient> logger)
        : base(LoggingServiceName.Location, logger)
    {
        _child = child;
    }

    public Task CheckLivenessAsync()
    {
        return CheckLivenessAsync(CancellationToken.None);
    }

    public Task CheckLivenessAsync(CancellationToken cancellationToken)
    {
        // The lambda delays the inner call, so the inner client is not contacted until
        // LogCheckLivenessAsync invokes the delegate. The token is captured for that later call.
        return LogCheckLivenessAsync(() => _child.CheckLivenessAsync(cancellationToken));
    }

    public Task UpdateLocationAsync(LocationUpdate locationUpdate)
    {
        return UpdateLocationAsync(locationUpdate, CancellationToken.None);
    }

    public async Task UpdateLocationAsync(LocationUpdate locationUpdate, CancellationToken cancellationToken)
    {
        // A send scope carries only the item type, because a location update has no item id to
        // record.
        using (BeginServerScope(s => s.SendItemOperation(ItemType.Location)))
        {
            // No field of the update is logged, so the entries show that an update ran but not the
            // position it sent.
            _logger.LogStartOperation("Starting update location to server");

            try
            {
                // Awaited inside the try so that both a synchronous throw and a faulted task are
                // logged before they are rethrown.
                await _child.UpdateLocationAsync(locationUpdate, cancellationToken);
                _logger.LogEndOperationSuccess("Updated location to server");
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Encountered exception updating location");
                throw;
            }
        }
    }

    public Task<ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest suggestRequest)
    {
        return GetSuggestedAddressesAsync(suggestRequest, CancellationToken.None);
    }

    public async Task<ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest suggestRequest, CancellationToken cancellationToken)
    {
        // The address scopes pass no id, only the item type that identifies the kind of lookup.
        using (BeginServerScope(s => s.GetItemOperation(ItemType.SuggestAddress)))
        {
            _logger.LogStartOperation("Starting request for suggested addresses");

            try
            {
                // The collection is returned as received and its size is not logged, so an empty
                // match list still produces a success entry.
                var result = await _child.GetSuggestedAddressesAsync(suggestRequest, cancellationToken);
                _logger.LogEndOperationSuccess("Request for suggested addresses succeeded");
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Encountered exception requesting suggested addresses");
                throw;
            }
        }
    }

    public Task<ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest verifyAddressRequest)
    {
        return GetVerifiedAddressesAsync(verifyAddressRequest, CancellationToken.None);
    }

    public async Task<ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest verifyAddressRequest, CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.VerifyAddress)))
        {
            _logger.LogStartOperation("Starting request for verified address");

            try
            {
                var result = await _child.GetVerifiedAddressesAsync(verifyAddressRequest, cancellationToken);
                _logger.LogEndOperationSuccess("Request for verified address succeeded");
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Encountered exception requesting verified address");
                throw;
            }
        }
    }

    public Task<ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest location)
    {
        return GetAddressesByLocationAsync(location, CancellationToken.None);
    }

    /// <summary>
    /// Despite the parameter name, this takes a lookup request rather than a location update. It is
    /// passed on as-is.
    /// </summary>
    public async Task<ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest location, CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.LookupAddress)))
        {
            _logger.LogStartOperation("Starting request for lookup address");

            try
            {
                var result = await _child.GetAddressesByLocationAsync(location, cancellationToken);
                _logger.LogEndOperationSuccess("Request for lookup address succeeded");
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Encountered exception requesting lookup address");
                // A bare throw keeps the original exception and stack trace after the failure
                // entry, so callers see what the inner client raised.
                throw;
            }
        }
    }
}
