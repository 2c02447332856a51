/*
 * Keeps a keyed cache of recent-search view models in step with the search service. Initialize
 * stores the search context and filter, then subscribes to search changes that pass ShowSearch for
 * that context, handled on the UI dispatcher. Each added search becomes a view model, and each
 * removed one is taken out of the cache and destroyed. Item updates trigger a cache refresh.
 * Destroy ends the subscription and then tears down every cached item.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Infrastructure.Util.DynamicData;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Microsoft.Extensions.Logging;
using System;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public class SearchHistoryCache : ISearchHistoryCache
{
    private readonly IUiContext _uiContext;
    private readonly ISearchService _searchService;
    private readonly ILogger<SearchHistoryCache> _logger;

    private SearchInfo _info;
    private SearchHistoryFilter _filter;

    private IDisposable _recentSearchesChangeSubscription;
    
    public SearchHistoryCache(ILogger<SearchHistoryCache> logger, IUiContext uiContext, 
         ISearchService searchService)
    {
        _logger = logger;
        _uiContext = uiContext;
        _searchService = searchService;
        // Keyed by view model Id; AddOrUpdate replaces an entry that has the same Id.
        Cache = new SourceCache<ISearchHistoryItemViewModel, string>(x => x.Id);
    }

    public SourceCache<ISearchHistoryItemViewModel, string> Cache { get; }
    
    public void Initialize(SearchInfo info, SearchHistoryFilter filter)
    {
        _info = info;
        _filter = filter;

        _recentSearchesChangeSubscription = _searchService
            .ConnectToSearchChanges()
            .Filter(x => x.ShowSearch(info))
            .ObserveOn(_uiContext.DispatchService.Scheduler)
            .OnItemRemoved(OnRecentSearchRemoved, true)
            .OnItemAdded(OnRecentSearchAdded, _logger)
            .Subscribe();
    }

    private void OnRecentSearchAdded(ISearch search)
    {
        var searchViewModel = SearchHistoryExtensions.CreateSearchViewModel(_uiContext, search, _info, _filter);
        // Subscribed so later changes inside the item refresh its cache entry; DestroyRecentSearch
        // unsubscribes.
        searchViewModel.ItemUpdated += HistoryItemOnItemUpdated;
        Cache.AddOrUpdate(searchViewModel);
    }

    private void OnRecentSearchRemoved(ISearch search)
    {
        // A search with no cached view model under its Id is ignored.
        var viewModel = Cache.Lookup(search.Id);

        if (viewModel.HasValue)
        {
            Cache.Remove(viewModel.Value);
            DestroyRecentSearch(viewModel.Value);
        }
    }

    private void HistoryItemOnItemUpdated(object sender, ISearchHistoryItemViewModel vm)
    {
        // Refresh re-emits the item so downstream sorting and filtering see its new state.
        Cache.Refresh(vm);
    }
    
    private void DestroyRecentSearch(ISearchHistoryItemViewModel search)
    {
        search.ItemUpdated -= HistoryItemOnItemUpdated;
        search.Destroy();
    }

    public void Destroy()
    {
        // Disposed first so no change arrives while the items are being destroyed.
        _recentSearchesChangeSubscription?.Dispose();
        Cache.Items.ForEach(DestroyRecentSearch);
    }
}
