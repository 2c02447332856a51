/*
 * Handles change notices for search results by downloading the response and handing it, together
 * with its expiry date, to the search service. Like the query processor, it keys each notice by
 * the "id" property and asks the client factory for a client on every access. It also adds the
 * downloaded response to the update's log scope. Deletions are logged as warnings and ignored.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Search.Distribution;

public class SearchResultDistributionChangeProcessor :
    BaseKeyedDownloadDistributionChangeProcessor<
        string,
        SearchResponse
    >
{
    private readonly IFactory<ISearchClient> _searchClientFactory;
    private readonly ISearchServiceInternal _searches;

    public SearchResultDistributionChangeProcessor(
        ILogger<SearchResultDistributionChangeProcessor> logger, 
        IFactory<ISearchClient> searchClientFactory,
        ISearchServiceInternal searches
    ) : base(
        logger,
        ResourceType.SearchV3Response,
        ItemType.SearchResponse
    )
    {
        _searchClientFactory = searchClientFactory;
        _searches = searches;
    }

    private ISearchClient Client => _searchClientFactory.Create();

    protected override string ExtractKey(ChangeDetails details) =>
        details.GetAdditionalPropertyString("id");

    /// <summary>
    /// Adds the downloaded response to the update's log scope, so log entries written during the
    /// update can be tied to it.
    /// </summary>
    protected override void AddUpdateScopes(ILogScope scope, string key, SearchResponse dto, DateTimeOffset? expiryDate)
    {
        scope.AddSearchResponse(dto);
    }

    /// <summary>
    /// The first two arguments are passed as null, so only the response id selects the result.
    /// </summary>
    protected override async Task<SearchResponse> DownloadDtoAsync(string responseId, CancellationToken cancellationToken) =>
        await Client.GetSearchResponseByIdAsync(null, null, responseId, cancellationToken);

    /// <summary>
    /// Unlike the query processor, this forwards the expiry date along with the response.
    /// </summary>
    protected override Task UpdateModelAsync(string key, SearchResponse dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken) =>
        _searches.AddDownloadedSearchResponseAsync(dto, expiryDate, cancellationToken);

    protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
    {
        Logger.LogWarning("Ignoring unexpected delete of search query");
        return Task.CompletedTask;
    }
}
