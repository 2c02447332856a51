/*
 * Handles distribution changes for search responses in the same keyed-download pattern. The
 * change's "id" property is the response id, and the response is fetched from the search gateway.
 * The response is added to the update's log scope, then stored through the internal search service
 * together with the change's expiry date. Delete notifications leave stored data untouched.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Search.Services.Internal.Logging;

namespace Pelravel.Responder.Search.Services.Internal.Distribution;

public class
    SearchResultDistributionChangeProcessor : BaseKeyedDownloadDistributionChangeProcessor<string, SearchResponse>
{
    private readonly IFactory<ISearchClient> _searchClientFactory;
    private readonly ISearchServiceInternal _searches;

    public SearchResultDistributionChangeProcessor(ILogger<SearchResultDistributionChangeProcessor> logger,
        IFactory<ISearchClient> searchClientFactory, ISearchServiceInternal searches) : base(logger, ResourceType.SearchResponse, ItemType.SearchResults)
    {
        _searchClientFactory = searchClientFactory;
        _searches = searches;
    }


    private ISearchClient Client => _searchClientFactory.Create();

    protected override string ExtractKey(ChangeDetails details)
    {
        return details.GetAdditionalPropertyString("id");
    }

    /// <summary>
    /// Adds the downloaded response's details to the log scope for this update.
    /// </summary>
    protected override void AddUpdateScopes(ILogScope scope, string key, SearchResponse dto, DateTimeOffset? expiryDate)
    {
        scope.AddSearchResponse(dto);
    }

    protected override async Task<SearchResponse> DownloadDtoAsync(string responseId, CancellationToken cancellationToken)
    {
        // Only the response id is supplied; the first two arguments are passed as null.
        return await Client.GetSearchResponseByIdAsync(null, null, responseId, cancellationToken);
    }

    protected override Task UpdateModelAsync(string key, SearchResponse dto, DateTimeOffset? expiryDate,
        CancellationToken cancellationToken)
    {
        // Unlike the query processor, this one forwards the expiry date along with the response.
        return _searches.AddDownloadedSearchResponseAsync(dto, expiryDate, cancellationToken);
    }

    protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
    {
        // Nothing is removed; the task completes at once.
        Logger.LogWarning("Ignoring unexpected delete of search query");
        return Task.CompletedTask;
    }
}
