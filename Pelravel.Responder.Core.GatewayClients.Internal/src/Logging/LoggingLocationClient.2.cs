/*
 * Wraps a location gateway client so its calls are logged. Each cancellable method opens a server
 * logging scope named for the operation's item type, writes a start entry, awaits the wrapped
 * client, and then writes a success or a failure entry. The result is returned as received, and
 * any exception is rethrown after it is logged. Each token-less overload only forwards to its twin
 * with CancellationToken.None, so all the logging sits in the token-taking versions. Liveness
 * checks are handed to the base class's LogCheckLivenessAsync instead of using this pattern.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging
{
    public partial class LoggingLocationClient : LoggingClientBase, ILocationClient
    {
        /// <summary>
        /// The field is typed as the interface, but the constructor only accepts the concrete
        /// LocationClient. Every forwarded call goes through this field.
        /// </summary>
        private readonly ILocationClient _child;

        /// <summary>
        /// LoggingServiceName.Location is passed to the base class along with the logger, which
        /// ties these entries to the location service.
        /// </summary>
        public LoggingLocationClient(LocationClient child, ILogger<LoggingLocationClient> logger) :
            base(LoggingServiceName.Location, logger)
        {
            _child = child;
        }

        public Task CheckLivenessAsync()
        {
            return CheckLivenessAsync(CancellationToken.None);
        }

        public Task CheckLivenessAsync(CancellationToken cancellationToken)
        {
            // The child call is wrapped in a lambda, so it does not start here. It starts only
            // when LogCheckLivenessAsync invokes the delegate, and the cancellation token is
            // captured by the closure.
            return LogCheckLivenessAsync(() => _child.CheckLivenessAsync(cancellationToken));
        }

        #region LocationUpdate

        public Task UpdateLocationAsync(LocationUpdate locationUpdate)
        {
            return UpdateLocationAsync(locationUpdate, CancellationToken.None);
        }

        public async Task UpdateLocationAsync(LocationUpdate locationUpdate, CancellationToken cancellationToken)
        {
            // The scope is opened before the start entry and disposed after the success or failure
            // entry, so all of them are logged under the location-item operation. Disposal also
            // runs when the exception is rethrown.
            using (BeginServerScope(s => s.GetItemOperation(ItemType.Location)))
            {
                _logger.LogStartOperation("Starting update location to server");
                try
                {
                    await _child.UpdateLocationAsync(locationUpdate, cancellationToken);

                    _logger.LogEndOperationSuccess("Updated location to server");
                }
                catch (Exception ex)
                {
                    // Any exception, including an OperationCanceledException raised through the
                    // token, is logged here as a failure.
                    _logger.LogEndOperationFailure(ex, "Encountered exception updating location");
                    // The bare throw rethrows the same exception with its original stack trace, so
                    // callers see the wrapped client's error and not a logging one.
                    throw;
                }
            }
        }
        #endregion

        #region AddressSuggestions

        public Task<ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest suggestRequest)
        {
            return GetSuggestedAddressesAsync(suggestRequest, CancellationToken.None);
        }

        public async Task<ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest suggestRequest, CancellationToken cancellationToken)
        {
            using (BeginServerScope(s => s.GetItemOperation(ItemType.AddressSuggestions)))
            {
                _logger.LogStartOperation("Starting request for suggested addresses");
                try
                {
                    // The result is held until the success entry is written, and then the same
                    // collection is returned unchanged.
                    var result = await _child.GetSuggestedAddressesAsync(suggestRequest, cancellationToken);
                    _logger.LogEndOperationSuccess("Request for suggested addresses succeeded");
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Encountered exception requesting suggested addresses");
                    throw;
                }
            }

        }
        #endregion

        #region VerifiedAddress

        public Task<ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest verifyAddressRequest)
        {
            return GetVerifiedAddressesAsync(verifyAddressRequest, CancellationToken.None);
        }

        public async Task<ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest verifyAddressRequest, CancellationToken cancellationToken)
        {
            // This follows the same pattern as the suggestion request, tagged with the
            // verified-address item type so these entries can be told apart.
            using (BeginServerScope(s => s.GetItemOperation(ItemType.VerifiedAddress)))
            {
                _logger.LogStartOperation("Starting request for verified address");
                try
                {
                    var result = await _child.GetVerifiedAddressesAsync(verifyAddressRequest, cancellationToken);
                    _logger.LogEndOperationSuccess("Request for verified address succeeded");
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Encountered exception requesting verified address");
                    throw;
                }
            }
        }

        #endregion

        #region LookupAddresses

        public Task<ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest location)
        {
            return GetAddressesByLocationAsync(location, CancellationToken.None);
        }

        public async Task<ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest location, CancellationToken cancellationToken)
        {
            // Neither the scope nor the messages record any detail from the lookup request; only
            // the item type identifies the operation.
            using (BeginServerScope(s => s.GetItemOperation(ItemType.LookupAddress)))
            {
                _logger.LogStartOperation("Starting request for lookup address");
                try
                {
                    var result = await _child.GetAddressesByLocationAsync(location, cancellationToken);
                    _logger.LogEndOperationSuccess("Request for lookup address succeeded");
                    return result;
                }
                catch (Exception ex)
                {
                    // The exception is logged and then rethrown unchanged, so a failed lookup
                    // still reaches the caller.
                    _logger.LogEndOperationFailure(ex, "Encountered exception requesting lookup address");
                    throw;
                }
            }
        }

        #endregion
    }
}
