/*
 * Handles change notices for search queries by downloading the query and handing it to the search
 * service. The base class receives each notice. This subclass supplies the key from the notice's
 * "id" property, fetches the query with that key through the search client, and passes it to
 * AddDownloadedSearchQueryAsync. Deletions are logged as warnings and otherwise ignored.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Search.Distribution;

public class SearchQueryDistributionChangeProcessor :
    BaseKeyedDownloadDistributionChangeProcessor<
        string,
        QueryV2
    >
{
    private readonly IFactory<ISearchClient> _searchClientFactory;
    private readonly ISearchServiceInternal _searches;

    public SearchQueryDistributionChangeProcessor(
        ILogger<SearchQueryDistributionChangeProcessor> logger, 
        IFactory<ISearchClient> searchClientFactory,
        ISearchServiceInternal searches
    ) : base(
        logger,
        ResourceType.SearchQuery,
        ItemType.SearchRequest
    )
    {
        _searchClientFactory = searchClientFactory;
        _searches = searches;
    }

    /// <summary>
    /// Asks the factory on every access rather than holding a single client instance.
    /// </summary>
    private ISearchClient Client => _searchClientFactory.Create();

    protected override string ExtractKey(ChangeDetails details) =>
        details.GetAdditionalPropertyString("id");

    protected override async Task<QueryV2> DownloadDtoAsync(string searchId, CancellationToken cancellationToken) =>
        await Client.RetrieveV2QueryByIdAsync(searchId, cancellationToken);

    /// <summary>
    /// The expiry date supplied by the caller is not passed on; only the query itself goes to the
    /// search service.
    /// </summary>
    protected override Task UpdateModelAsync(string key, QueryV2 dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken) =>
        _searches.AddDownloadedSearchQueryAsync(dto, cancellationToken);

    protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
    {
        Logger.LogWarning("Ignoring unexpected delete of search query");
        return Task.CompletedTask;
    }
}
