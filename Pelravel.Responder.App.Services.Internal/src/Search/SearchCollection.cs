/*
 * Tracks searches in a keyed live cache and pairs each search id with a wrapper that collects the
 * search and its responses, which may arrive in either order. A wrapper is created on first use of
 * a search id, whether that use is a search, a response or a re-download notice. Wrappers live in
 * a dictionary guarded by a lock. Searches that enter the cache have their events re-raised by
 * this collection. When the cache drops a search, the removal hook unhooks those events and
 * disposes the search.
 */
using DynamicData;
using DynamicData.Binding;
using Pelravel.Responder.App.Services.Internal.Search.Factories;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using SearchResponse = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Search;

public class SearchCollection : ISearchCollection
{
    /// <summary>
    /// Keyed by search id, so adding a search whose id is already cached replaces the cached entry.
    /// </summary>
    private readonly SourceCache<ISearch, string> _searchCache = new(e => e.Id);
    private readonly ISearchResponseFactory _searchResponseFactory;
    private readonly IDisposable _cacheSubscription;
    private readonly Dictionary<string, ISearchWrapperInternal> _searchWrappers = [];
    private readonly object _collectionLock = new();

    public SearchCollection(ISearchResponseFactory searchResponseFactory)
    {
        _searchResponseFactory = searchResponseFactory;
        // Passing true also runs the removal hook for searches still in the cache when this
        // subscription is disposed.
        _cacheSubscription = _searchCache.Connect()
            .OnItemRemoved(OnSearchRemoved, true)
            .Subscribe();
    }

    public IObservable<IChangeSet<ISearch, string>> ConnectToSearches()
    {
        return _searchCache.Connect();
    }

    public void AddSearch(ISearchInternal search)
    {
        var searchWrapperInternal = GetOrCreateSearchWrapper(search.Id);
        // When the wrapper does not accept the search, the search is disposed here and never
        // reaches the cache or gets event handlers.
        if (!searchWrapperInternal.AddSearch(search))
        {
            search.Dispose();
            return;
        }

        // Handlers are attached before the cache add, so the search's events are already forwarded
        // when subscribers first see it.
        RegisterEvents(search);
        _searchCache.AddOrUpdate(search);
    }

    public void RefreshSearch(ISearchInternal search)
    {
        // Emits a refresh change for the same object, so downstream filters and sorts re-evaluate
        // it without the item being replaced.
        _searchCache.Refresh(search);
    }

    public async Task AddSearchResponseAsync(SearchResponse responseDto)
    {
        var searchId = responseDto.Header.RequestId;
        // The response's request id is the search id, and the wrapper is created here if the
        // search has not been added yet.
        var searchWrapper = GetOrCreateSearchWrapper(searchId);
        // The factory is awaited outside the lock, which covers only the wrapper lookup.
        var response = await _searchResponseFactory.CreateSearchResponseAsync(responseDto);
        searchWrapper.AddResponse(response);
    }

    public void RemoveAndDispose(string searchId)
    {
        ISearchWrapperInternal? searchWrapper;

        lock (_collectionLock)
        {
            // Only the dictionary update is locked. An unknown id leaves searchWrapper null, and
            // nothing else happens.
            _searchWrappers.Remove(searchId, out searchWrapper);
        }

        var search = searchWrapper?.Search;
        if (search != null)
        {
            // Removing from the cache fires the removal hook, which unregisters the search's
            // events and disposes it.
            _searchCache.Remove(search);
        }

        searchWrapper?.Dispose();
    }

    public void RemoveAndDisposeAll()
    {
        lock (_collectionLock)
        {
            _searchWrappers.Values.ForEach(x => x.Dispose());
            _searchWrappers.Clear();
        }

        // Clearing the cache runs the removal hook for every cached search.
        _searchCache.Clear();
    }

    public void NotifySearchResponsePendingReDownload(SearchResultReference reference)
    {
        var wrapper = GetOrCreateSearchWrapper(reference.InputId);
        wrapper.NotifySearchResponsePendingReDownload(reference.ResultId);
    }

    private ISearchWrapperInternal GetOrCreateSearchWrapper(string searchId)
    {
        // The lock makes lookup and insert one step, so concurrent callers with the same id get
        // the same wrapper.
        lock (_collectionLock)
        {
            if (!_searchWrappers.TryGetValue(searchId, out var wrapper))
            {
                wrapper = new SearchWrapper(searchId, _searchResponseFactory);
                _searchWrappers.Add(searchId, wrapper);
            }

            return wrapper;
        }
    }

    public event EventListener<ISearchInternal>? StateUpdated;

    public event EventListener<ISearchInternal>? DatabasesUpdated;

    public event EventListener<SearchExpiryType, ISearchInternal>? ExpiryTimeExceeded;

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
        // Forwarded only when the sender is an internal search. Other senders are dropped
        // silently.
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
        // A search that is not ISearchInternal keeps its handlers and is not disposed.
        if (search is not ISearchInternal sw)
        {
            return;
        }

        UnregisterEvents(search);
        sw.Dispose();
    }

    public void Dispose()
    {
        _searchCache?.Dispose();
        _cacheSubscription?.Dispose();
    }
}
