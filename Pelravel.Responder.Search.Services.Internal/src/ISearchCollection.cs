/*
 * Holds the live set of searches: searches are added, given responses, and removed with disposal,
 * while subscribers follow a string-keyed change stream of searches plus events for state,
 * database and expiry changes.
 */
using DynamicData;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal;

public interface ISearchCollection
{
    event EventListener<ISearchInternal> StateUpdated;

    event EventListener<ISearchInternal> DatabasesUpdated;

    /// <summary>
    /// The handler receives both the kind of expiry and the search it applies to.
    /// </summary>
    event EventListener<SearchExpiryType, ISearchInternal> ExpiryTimeExceeded;

    IObservable<IChangeSet<ISearch, string>> ConnectToSearches();

    void AddSearch(ISearchInternal search);
    /// <summary>
    /// Takes the raw gateway DTO rather than a model, unlike AddSearch.
    /// </summary>
    Task AddSearchResponseAsync(SearchResponse responseDto);
    void RemoveAndDispose(string searchId);
    void RemoveAndDisposeAll();
    void NotifySearchResponsePendingReDownload(SearchResultReference reference);
}
