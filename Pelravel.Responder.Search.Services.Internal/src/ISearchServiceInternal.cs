/*
 * Extends the public search service with internal entry points that add searches, load downloaded
 * or saved queries and responses from their gateway DTOs, and flag a response for re-download.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Internal.Models;

namespace Pelravel.Responder.Search.Services.Internal;

public interface ISearchServiceInternal : ISearchService
{
    Task AddSearchAsync(ISearchInternal search);

    // Add Downloaded Search
    Task AddDownloadedSearchQueryAsync(QueryV2 query, CancellationToken cancellationToken);
    /// <summary>
    /// Only the downloaded-response path takes an expiry, and the signature allows it to be null.
    /// </summary>
    Task AddDownloadedSearchResponseAsync(SearchResponse searchResponse, DateTimeOffset? expiry, CancellationToken cancellationToken);

    // Saved items state
    Task AddSavedSearchResponseAsync(SearchResponse searchResponse, CancellationToken cancellationToken);
    Task AddSavedSearchQueryAsync(QueryV2 searchQuery, CancellationToken cancellationToken);

    void NotifySearchResponsePendingReDownload(SearchResultReference reference);
}
