/*
 * Wraps a distribution gateway client so that its queries and its subscriber registration are
 * logged around the real call. Each operation opens a log scope, writes a start entry, and awaits
 * the wrapped client. On success it writes an end entry; on failure it logs the exception and
 * rethrows it unchanged. Both query methods write their success entry through
 * LogGetChangesResponse, which reports the item count and the latest indexes from the response.
 * Overloads without a token forward with CancellationToken.None.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using static Pelravel.Responder.Infrastructure.Comms.Logging.ILogScopeExtensions;
using static Pelravel.Responder.Infrastructure.Logging.Logger.ILoggerExtensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging
{
    public class LoggingDistributionClient : LoggingClientBase, IDistributionClient
    {
        private readonly IDistributionClient _child;

        /// <summary>
        /// Takes the concrete DistributionClient but keeps it as the interface; the base receives
        /// the distribution gateway's service name and the logger.
        /// </summary>
        public LoggingDistributionClient(DistributionClient child, ILogger<LoggingDistributionClient> logger) : base(LoggingServiceName.DistributionGateway, logger)
        {
            _child = child;
        }

        public Task CheckLivenessAsync() => CheckLivenessAsync(CancellationToken.None);
        public Task CheckLivenessAsync(CancellationToken cancellationToken)
        {
            return LogCheckLivenessAsync(() => _child.CheckLivenessAsync(cancellationToken));
        }

        public Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId)
            => GetItemsAsync(deviceId, CancellationToken.None);

        public async Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId, CancellationToken cancellationToken)
        {
            // The scope carries only the item type; deviceId is passed to the wrapped client but
            // never logged.
            using var _ = BeginServerScope(s => s.GetItemsOperation(Infrastructure.Logging.Scope.ItemType.ContentDistribution));

            _logger.LogStartOperation("Querying for distribution change items");

            try
            {
                var response = await _child.GetItemsAsync(deviceId, cancellationToken);

                LogGetChangesResponse(response);

                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error querying for distribution change items");
                throw;
            }
        }

        public Task<CatalogueSearchItemResponse> GetChangesAsync(string userStartIndex, string tenantStartIndex, string deviceId, string exclude_subscriber)
            => GetChangesAsync(userStartIndex, tenantStartIndex, deviceId, exclude_subscriber, CancellationToken.None);

        public async Task<CatalogueSearchItemResponse> GetChangesAsync(string userStartIndex, string tenantStartIndex, string deviceId, string exclude_subscriber, CancellationToken cancellationToken)
        {
            // Both start indexes are attached to the scope as properties and repeated in the start
            // message below, so the paging position that was requested sits next to the indexes
            // the response reports.
            using var _ = BeginServerScope(s => s.GetItemsOperation(Infrastructure.Logging.Scope.ItemType.ContentDistribution).AddProperty("distributionChangeUserIndex", userStartIndex).AddProperty("distributionChangeTenantIndex", tenantStartIndex));

            _logger.LogStartOperation("Querying for distribution change changes userIndex={distributionChangeUserIndex} tenantIndex={distributionChangeTenantIndex}", userStartIndex, tenantStartIndex);

            try
            {
                // deviceId and exclude_subscriber are passed through unchanged and are not logged.
                var response = await _child.GetChangesAsync(userStartIndex, tenantStartIndex, deviceId, exclude_subscriber, cancellationToken);

                LogGetChangesResponse(response);

                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error querying for distribution change changes");
                throw;
            }
        }

        /// <summary>
        /// Shared success entry for both query methods. For example, a response with 3 Content
        /// items logs a count of 3 with its LatestUserIndex and LatestTenantIndex. A null response
        /// or null Content logs nulls instead of throwing.
        /// </summary>
        private void LogGetChangesResponse(CatalogueSearchItemResponse response)
        {
            _logger.LogEndOperationSuccess("Received {distributionChangeCount} distribution changes.  User index: {distributionUserIndex}, tenant index: {distributionTenantIndex}", response?.Content?.Count, response?.LatestUserIndex, response?.LatestTenantIndex);
        }

        public Task RegisterSubscriberAsync(string subscriber, string appInstallId, CataloguePutSubscriptionRequestBody requestBody)
            => RegisterSubscriberAsync(subscriber, appInstallId, requestBody, CancellationToken.None);

        public async Task RegisterSubscriberAsync(string subscriber, string appInstallId, CataloguePutSubscriptionRequestBody requestBody, CancellationToken cancellationToken)
        {
            // The scope tags the subscriber as the item being sent; appInstallId and requestBody
            // go to the wrapped client without being logged.
            using var _ = BeginServerScope(s => s.SendItemOperation(Infrastructure.Logging.Scope.ItemType.Subscriber, subscriber));

            _logger.LogStartOperation("Registering distribution subscriber");

            try
            {
                await _child.RegisterSubscriberAsync(subscriber, appInstallId, requestBody, cancellationToken);

                // The wrapped call returns no result, so the success entry holds no response
                // details.
                _logger.LogEndOperationSuccess("Registered distribution subscriber");
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error registering distribution subscriber");
                // Rethrows the original exception after logging, so callers see the same failure
                // as from the unwrapped client.
                throw;
            }
        }
    }
}
