/*
 * Wraps a search client so that each search call is logged as one operation: a server log scope is
 * opened, a start entry is written, the call is forwarded unchanged to the wrapped client, and
 * then either a success entry with fields from the result or a failure entry with the exception is
 * written. Exceptions are rethrown after logging, so callers see the same failures as with the
 * wrapped client. Overloads without a token forward with a default token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;
/// <summary>
/// The constructor takes the concrete SearchClient, but only its ISearchClient methods are used.
/// </summary>
public class LoggingSearchClient(
    SearchClient child,
    ILogger<LoggingSearchClient> logger) : LoggingClientBase(LoggingServiceName.Search, logger), ISearchClient
{
    private readonly ISearchClient _child = child;

    public Task<QueryV2> PostV2QueryAsync(QueryV2Body body)
    {
        // A default token cannot be cancelled, so this call runs until the wrapped client
        // finishes.
        return PostV2QueryAsync(body, default);
    }

    public virtual async Task<QueryV2> PostV2QueryAsync(QueryV2Body body, CancellationToken cancellationToken)
    {
        // Omit the SearchId from logging.
        // "BeginServerScope" is normally called with the log scope's id.
        // In this instance, the body.Id is null before the request is sent.
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.SearchRequest));

        _logger.LogStartOperation("Submitting search request");
        try
        {
            var result = await _child.PostV2QueryAsync(body, cancellationToken);
            // The id comes from the response, since the request body has none yet; a null result
            // logs a null id instead of throwing.
            _logger.LogEndOperationSuccess("Received submit search response id={searchId}", result?.Id);
            return result;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error submitting search request");
            // A bare throw keeps the original stack trace, and the using scope is still disposed
            // as the exception leaves the method.
            throw;
        }
    }

    public Task<QueryV2> RetrieveV2QueryByIdAsync(string id)
    {
        return RetrieveV2QueryByIdAsync(id, default);
    }

    public async Task<QueryV2> RetrieveV2QueryByIdAsync(string id, CancellationToken cancellationToken)
    {
        // Unlike submission, the id is known here, so it is attached to the scope.
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.SearchRequest, id));

        _logger.LogStartOperation("Getting search request {searchRequestId}", id);
        try
        {
            var result = await _child.RetrieveV2QueryByIdAsync(id, cancellationToken);
            _logger.LogEndOperationSuccess("Received search request, id={searchRequestId}, timestamp={searchRequestTimestamp}", result?.Id, result?.Timestamp);
            return result;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting search request");
            throw;
        }
    }

    public Task<SearchResponse> GetSearchResponseByIdAsync(string tenant, string user, string id)
    {
        return GetSearchResponseByIdAsync(tenant, user, id, default);
    }

    public virtual async Task<SearchResponse> GetSearchResponseByIdAsync(string tenant, string user, string id, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.SearchResponse, id));

        _logger.LogStartOperation("Getting search response {searchResponseId}", id);
        try
        {
            var result = await _child.GetSearchResponseByIdAsync(tenant, user, id, cancellationToken);
            // Each null-conditional step lets a response missing its header or data still log,
            // with null in those fields.
            _logger.LogEndOperationSuccess("Received search response, id={searchResponseId}, category={searchResponseCategory}, source={searchResponseSource}",
                result?.Id, result?.Header?.Category, result?.Data?.Source);
            return result;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting search response");
            throw;
        }
    }
}
