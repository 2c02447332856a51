/*
 * Wraps the distribution service client. Each cancellable method opens a server scope that names
 * the item type, writes a start entry, awaits the concrete DistributionClient, and writes a
 * success or failure entry before rethrowing. Both change queries report success through one
 * shared helper, so their entries carry the same count and index fields. Overloads without a token
 * forward to the cancellable ones with CancellationToken.None, which keeps scoping and logging on
 * a single path.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public partial class LoggingDistributionClient(
    DistributionClient child, 
    ILogger<LoggingDistributionClient> logger) : 
    LoggingClientBase(LoggingServiceName.Distribution, logger), IDistributionClient
{
    /// <summary>
    /// The field is held as the interface, but the constructor requires DistributionClient, so the
    /// container must register that concrete type.
    /// </summary>
    private readonly IDistributionClient _child = child;
    public Task CheckLivenessAsync()
    {
        return CheckLivenessAsync(CancellationToken.None);
    }

    public Task CheckLivenessAsync(CancellationToken cancellationToken)
    {
        // The lambda captures the token, and the base helper wraps the liveness call in its own
        // logging.
        return LogCheckLivenessAsync(() =>
        {
            return _child.CheckLivenessAsync(cancellationToken);
        });
    }

    public Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId)
    {
        return GetItemsAsync(deviceId, CancellationToken.None);
    }

    public async Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId, CancellationToken cancellationToken)
    {
        // Only the item type is recorded. deviceId goes to the client but appears neither in the
        // scope nor in the entries.
        using (BeginServerScope(s => { s.GetItemsOperation(ItemType.DistributionChange); }))
        {
            _logger.LogStartOperation("Querying for distribution change items");
            try
            {
                var result = await _child.GetItemsAsync(deviceId, cancellationToken);
                LogGetChangesResponse(result);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error querying for distribution change items");
                throw;
            }
        }
    }

    public Task<CatalogueSearchItemResponse> GetChangesAsync(string userStartIndex, string tenantStartIndex, string deviceId, string exclude_subscriber)
    {
        return GetChangesAsync(userStartIndex, tenantStartIndex, deviceId, exclude_subscriber, CancellationToken.None);
    }

    public async Task<CatalogueSearchItemResponse> GetChangesAsync(string userStartIndex, string tenantStartIndex, 
        string deviceId, string exclude_subscriber, CancellationToken cancellationToken)
    {
        // The two start indexes go into the scope as well as the start entry, so every entry
        // written inside carries them, including a failure entry. deviceId and exclude_subscriber
        // stay out of the logs.
        using (BeginServerScope(s => 
            { 
                s.GetItemsOperation(ItemType.DistributionChange)
                    .AddProperty("distributionChangeUserIndex", userStartIndex)
                    .AddProperty("distributionChangeTenantIndex", tenantStartIndex);
            }))
        {
            _logger.LogStartOperation("Querying for distribution change changes userIndex={distributionChangeUserIndex} tenantIndex={distributionChangeTenantIndex}", 
                userStartIndex, tenantStartIndex);
            try
            {
                var result = await _child.GetChangesAsync(userStartIndex, tenantStartIndex, deviceId, exclude_subscriber, cancellationToken);
                LogGetChangesResponse(result);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error querying for distribution change changes");
                throw;
            }
        }
    }

    /// <summary>
    /// A null response or null Content logs null values instead of throwing. This runs inside the
    /// caller's try, so an exception here would log a successful call as a failure and rethrow it.
    /// </summary>
    private void LogGetChangesResponse(CatalogueSearchItemResponse response)
    {
        _logger.LogEndOperationSuccess("Received {distributionChangeCount} distribution changes.  User index: {distributionUserIndex}, tenant index: {distributionTenantIndex}",
            response?.Content?.Count, response?.LatestUserIndex, response?.LatestTenantIndex);
    }

    public Task RegisterSubscriberAsync(string subscriber, string? appInstallId, CataloguePutSubscriptionRequestBody requestBody)
    {
        return RegisterSubscriberAsync(subscriber, appInstallId, requestBody, CancellationToken.None);
    }

    public async Task RegisterSubscriberAsync(string subscriber, string? appInstallId, CataloguePutSubscriptionRequestBody requestBody, CancellationToken cancellationToken)
    {
        // The subscriber value becomes the item id in the scope. appInstallId and the request body
        // are passed on but never logged.
        using (BeginServerScope(s => { s.SendItemOperation(ItemType.DistributionSubscription, subscriber); }))
        {
            _logger.LogStartOperation("Registering distribution subscriber");
            try
            {
                await _child.RegisterSubscriberAsync(subscriber, appInstallId, requestBody, cancellationToken);
                _logger.LogEndOperationSuccess("Registered distribution subscriber");
                return;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error registering distribution subscriber");
                // The exception is rethrown with its original stack trace after the failure entry,
                // while the scope is still open.
                throw;
            }
        }
    }

    /// <summary>
    /// These evidence-file overloads only supply CancellationToken.None to the cancellable forms.
    /// They open no scope and write no entries themselves.
    /// </summary>
    public Task<Pelravel.Responder.Core.GatewayClients.Generated.Distribution.EvidenceFilesResponse> GetEvidenceFilesAsync(string continuation_token)
    {
        return GetEvidenceFilesAsync(continuation_token, System.Threading.CancellationToken.None);
    }

    public Task<EvidenceFilesResponse> GetEvidenceFileChangesAsync(string start_index, string continuation_token, string deviceId, string appInstallId)
    {
        return GetEvidenceFileChangesAsync(start_index, continuation_token, deviceId, appInstallId, System.Threading.CancellationToken.None);
    }

    public Task<EvidenceFile> GetEvidenceFileAsync(Guid attachmentId)
    {
        return GetEvidenceFileAsync(attachmentId, System.Threading.CancellationToken.None);
    }

    public Task<EvidenceFile> UpsertPendingEvidenceFileAsync(PendingEvidenceFile body)
    {
        return UpsertPendingEvidenceFileAsync(body, System.Threading.CancellationToken.None);
    }
}
