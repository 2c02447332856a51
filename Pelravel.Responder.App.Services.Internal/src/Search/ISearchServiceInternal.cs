/*
 * Extends the public search service with internal entry points. These add a search, add queries
 * and responses that were either downloaded (responses with an optional expiry) or loaded from
 * saved state, and flag a response for re-download.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using SearchResponse = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;

namespace Pelravel.Responder.App.Services.Internal.Search;

public interface ISearchServiceInternal : ISearchService
{
    Task AddSearchAsync(ISearchInternal search);

    Task AddDownloadedSearchQueryAsync(QueryV2 query, CancellationToken cancellationToken);
    
    Task AddDownloadedSearchResponseAsync(SearchResponse searchResponse, DateTimeOffset? expiry, CancellationToken cancellationToken);
    
    Task AddSavedSearchResponseAsync(SearchResponse searchResponse, CancellationToken cancellationToken);

    Task AddSavedSearchQueryAsync(QueryV2 searchQuery, CancellationToken cancellationToken);

    void NotifySearchResponsePendingReDownload(SearchResultReference reference);
}
