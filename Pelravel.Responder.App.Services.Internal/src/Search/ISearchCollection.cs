/*
 * Holds the live set of searches keyed by string ID and publishes it as a DynamicData change-set
 * stream. It raises events when a search's state or databases change or an expiry time is passed.
 * Searches are added, refreshed, fed responses asynchronously, and removed with disposal one at a
 * time or all together.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using SearchResponse = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.App.Services.Internal.Search;

public interface ISearchCollection
{
    IObservable<IChangeSet<ISearch, string>> ConnectToSearches();

    event EventListener<ISearchInternal> StateUpdated;

    event EventListener<ISearchInternal> DatabasesUpdated;

    event EventListener<SearchExpiryType, ISearchInternal> ExpiryTimeExceeded;

    void AddSearch(ISearchInternal search);

    void RefreshSearch(ISearchInternal search);

    Task AddSearchResponseAsync(SearchResponse responseDto);

    void RemoveAndDispose(string searchId);
    
    void RemoveAndDisposeAll();

    void NotifySearchResponsePendingReDownload(SearchResultReference reference);
}
