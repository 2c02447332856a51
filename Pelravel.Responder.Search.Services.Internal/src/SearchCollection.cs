/*
 * Holds the session's live searches and their responses, keyed by search id. Each id maps to a
 * wrapper that is created on first use. A search, a response or a pending re-download notice can
 * each create the wrapper, so responses may arrive before their search. Searches that a wrapper
 * accepts also go into a DynamicData SourceCache, which callers observe. The subscription set up
 * in the constructor unhooks and disposes any search removed from that cache. Handlers re-raise
 * each search's StateUpdated, DatabasesUpdated and ExpiryTimeExceeded as this collection's own
 * events. The wrapper dictionary is guarded by a lock, but the cache is not.
 */
using DynamicData;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Search.Services.Internal.Factories;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal;

public class SearchCollection: ISearchCollection, IDisposable
{
    private readonly ISearchResponseFactory _searchResponseFactory;
    /// <summary>
    /// Keyed by search id. Removing an item runs OnSearchRemoved through the subscription below.
    /// </summary>
    private readonly SourceCache<ISearch, string> _searchCache = new(e => e.Id);
    private readonly Dictionary<string, ISearchWrapperInternal> _searchWrappers = [];
    private readonly object _collectionLock = new();
    private readonly IDisposable _cacheSubscription;

    public event EventListener<ISearchInternal>? StateUpdated;
    public event EventListener<ISearchInternal>? DatabasesUpdated;
    public event EventListener<SearchExpiryType, ISearchInternal>? ExpiryTimeExceeded;

    public SearchCollection(
        ISearchResponseFactory searchResponseFactory)
    {
        _searchResponseFactory = searchResponseFactory;
        // Kept so that disposing it stops OnSearchRemoved from running.
        _cacheSubscription = _searchCache
            .Connect()
            .OnItemRemoved(OnSearchRemoved)
            .Subscribe();
    }

    public IObservable<IChangeSet<ISearch, string>> ConnectToSearches() => _searchCache.Connect();

    public void AddSearch(ISearchInternal search)
    {
        // The wrapper decides whether it accepts the search. A rejected search is disposed and
        // never enters the cache or gets its events hooked.
        if(GetOrCreateSearchWrapper(search.Id).AddSearch(search))
        {
            RegisterEvents(search);
            _searchCache.AddOrUpdate(search);
        }
        else
        {
            search.Dispose();
        }
    }

    public async Task AddSearchResponseAsync(SearchResponse responseDto)
    {
        // Responses are grouped by the header's RequestId, used here as the wrapper key.
        var requestId = responseDto.Header.RequestId;
        var searchWrapper = GetOrCreateSearchWrapper(requestId);

        // The wrapper is obtained first, and the response is built outside the lock.
        var searchResponse = await _searchResponseFactory.CreateSearchResponseAsync(responseDto);
        searchWrapper.AddResponse(searchResponse);
    }

    public void RemoveAndDispose(string searchId)
    {
        ISearchWrapperInternal? searchWrapper;
        lock (_collectionLock)
        {
            // An unknown id leaves the wrapper null, and the rest of the method then does nothing.
            _searchWrappers.Remove(searchId, out searchWrapper);
        }
        var search = searchWrapper?.Search;
        if(search is not null)
        {
            // Removing the search from the cache triggers OnSearchRemoved, which unhooks and
            // disposes the search before the wrapper is disposed.
            _searchCache.Remove(search);
        }
        searchWrapper?.Dispose();
    }

    public void RemoveAndDisposeAll()
    {
        lock (_collectionLock)
        {
            // Wrappers are disposed and cleared under the lock. The cache is cleared afterwards,
            // which raises a removal for each cached search.
            _searchWrappers.Values.ForEach(x => x.Dispose());
            _searchWrappers.Clear();
        }

        _searchCache.Clear();
    }

    public void NotifySearchResponsePendingReDownload(SearchResultReference reference)
    {
        // The wrapper is looked up by the reference's InputId and is created if no search or
        // response has arrived yet.
        GetOrCreateSearchWrapper(reference.InputId).NotifySearchResponsePendingReDownload(reference.ResultId);
    }

    private ISearchWrapperInternal GetOrCreateSearchWrapper(string searchId)
    {
        lock (_collectionLock)
        {
            if (_searchWrappers.TryGetValue(searchId, out var wrapper))
            {
                return wrapper;
            }

            // Lookup and creation happen under one lock, so concurrent callers with the same id
            // get the same wrapper.
            wrapper = new SearchWrapper(searchId, _searchResponseFactory);
            _searchWrappers.Add(searchId, wrapper);

            return wrapper;
        }
    }

    private void UnregisterAndDispose(ISearchWrapperInternal? searchWrapper)
    {
        var search = searchWrapper?.Search;
        if (search is not null)
        {
            UnregisterEvents(search);
        }
        searchWrapper?.Dispose();
    }

    private void RegisterEvents(ISearch search)
    {
        search.StateUpdated += OnStateUpdated;
        search.DatabasesUpdated += OnDatabasesUpdated;
        search.ExpiryTimeExceeded += OnExpiryTimeExceeded;
    }

    private void UnregisterEvents(ISearch search)
    {
        search.StateUpdated -= OnStateUpdated;
        search.DatabasesUpdated -= OnDatabasesUpdated;
        search.ExpiryTimeExceeded -= OnExpiryTimeExceeded;
    }

    private void OnStateUpdated(object? sender, EventArgs args)
    {
        // Senders that are not ISearchInternal are ignored.
        if (sender is ISearchInternal search)
        {
            StateUpdated?.Invoke(search);
        }
    }

    private void OnDatabasesUpdated(object? sender, EventArgs args)
    {
        if (sender is ISearchInternal search)
        {
            DatabasesUpdated?.Invoke(search);
        }
    }

    private void OnExpiryTimeExceeded(object? sender, SearchExpiryType type)
    {
        if (sender is ISearchInternal search)
        {
            ExpiryTimeExceeded?.Invoke(search, type);
        }
    }

    private void OnSearchRemoved(ISearch search)
    {
        // Only ISearchInternal items are unhooked and disposed; other ISearch items are left as
        // they are.
        if(search is ISearchInternal searchInternal)
        {
            UnregisterEvents(search);
            searchInternal.Dispose();
        }
    }

    public void Dispose()
    {
        _searchCache?.Dispose();
        _cacheSubscription?.Dispose();
    }
}
