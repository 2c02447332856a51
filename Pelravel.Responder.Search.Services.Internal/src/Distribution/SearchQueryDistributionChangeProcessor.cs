/*
 * Handles distribution changes for search queries using a keyed-download base processor. The key
 * is read from the change's "id" property, and the query with that id is fetched from the search
 * gateway. The downloaded query is then passed to the internal search service. A delete is logged
 * as a warning and otherwise ignored.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;
using static Pelravel.Responder.Core.Distribution.Change.ResourceType;

namespace Pelravel.Responder.Search.Services.Internal.Distribution;

public class SearchQueryDistributionChangeProcessor : BaseKeyedDownloadDistributionChangeProcessor<string, QueryV2>
{
    private readonly IFactory<ISearchClient> _searchClientFactory;
    private readonly ISearchServiceInternal _searches;

    public SearchQueryDistributionChangeProcessor(ILogger<SearchQueryDistributionChangeProcessor> logger,
        IFactory<ISearchClient> searchClientFactory, ISearchServiceInternal searches) : base(logger, SearchQuery, ItemType.SearchQuery)
    {
        _searchClientFactory = searchClientFactory;
        _searches = searches;
    }


    /// <summary>
    /// Each access calls the factory's Create rather than keeping one client in a field.
    /// </summary>
    private ISearchClient Client => _searchClientFactory.Create();

    protected override string ExtractKey(ChangeDetails details)
    {
        return details.GetAdditionalPropertyString("id");
    }

    protected override async Task<QueryV2> DownloadDtoAsync(string searchId, CancellationToken cancellationToken)
    {
        return await Client.RetrieveV2QueryByIdAsync(searchId, cancellationToken);
    }

    protected override Task UpdateModelAsync(string key, QueryV2 dto, DateTimeOffset? expiryDate,
        CancellationToken cancellationToken)
    {
        // The key and expiry date are not passed on; only the downloaded query is handed to the
        // service.
        return _searches.AddDownloadedSearchQueryAsync(dto, cancellationToken);
    }

    protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
    {
        // No stored model is removed; the task completes at once.
        Logger.LogWarning("Ignoring unexpected delete of search query");
        return Task.CompletedTask;
    }
}
