/*
 * Keeps RecentSearches in step with the search service's live stream of searches. It creates a
 * history item view model for each added search and destroys the item for each removed one.
 * SetContext must be called before anything appears: it drops the old subscription and items,
 * stores the context, and subscribes again. For entity searches the stream is first filtered to
 * searches for the current entity. Changes are observed on the UI dispatcher's scheduler, so the
 * ObservableCollection is only modified there, and HasRecentSearches is recomputed after each
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using DynamicData;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Extensions;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchHistory;

public class SearchHistoryViewModel : ViewModelBase, IDestructible
{
    private readonly ISearchService _searchService;
    private readonly IViewModelFactory<SearchHistoryItemViewModel, (ISearch, SearchContext)> _historyItemViewModelFactory;
    private readonly IUiDispatchService _uiDispatchService;
    /// <summary>
    /// Replaced on every SetContext call and disposed there and in Destroy.
    /// </summary>
    private IDisposable _recentSearchesChangeSubscription;
    private SearchContext _context;

    private bool _hasRecentSearches;

    public SearchHistoryViewModel(ISearchService searchService,
                                  IViewModelFactory<SearchHistoryItemViewModel, (ISearch, SearchContext)> historyItemViewModelFactory,
                                  IUiDispatchService uiDispatchService)
    {
        _searchService = searchService;
        _historyItemViewModelFactory = historyItemViewModelFactory;
        _uiDispatchService = uiDispatchService;
        RecentSearches = new ObservableCollection<SearchHistoryItemViewModel>();
    }

    public ObservableCollection<SearchHistoryItemViewModel> RecentSearches { get; }

    /// <summary>
    /// Read-only from outside; only UpdateHasRecentSearches changes it, so it always matches
    /// RecentSearches.Count &gt; 0.
    /// </summary>
    public bool HasRecentSearches
    {
        get => _hasRecentSearches;
    }

    public void SetContext(SearchContext context)
    {
        // The old subscription is disposed before the items are cleared, so no change for the
        // previous context can be added to the emptied list.
        _recentSearchesChangeSubscription?.Dispose();
        RecentSearches.ForEach(DestroyRecentSearch);
        RecentSearches.Clear();
        UpdateHasRecentSearches();
        _context = context;
        // Requires a non-null context, because ConnectToRecentSearches reads
        // _context.IsEntitySearch straight away.
        ConnectToRecentSearches();
    }

    private void ConnectToRecentSearches()
    {
        IObservable<IChangeSet<ISearch, string>> connection = _searchService.ConnectToSearchChanges();

        if (_context.IsEntitySearch)
        {
            // In an entity search only searches whose type maps to the current entity remain in
            // the stream.
            connection = connection.Filter(IsCurrentEntity);
        }

        _recentSearchesChangeSubscription = connection.ObserveOn(_uiDispatchService.Scheduler)
                                                      .Subscribe(OnRecentSearchesCollectionChanged);
    }

    private bool IsCurrentEntity(ISearch search)
    {
        // Excludes the plain SearchType.Search type even when its mapped entity would match; every
        // other type must map to the context's current entity.
        return search.SearchType != SearchType.Search && search.SearchType.ToMasterEntity() == _context.CurrentEntity;
    }

    private void OnRecentSearchesCollectionChanged(IChangeSet<ISearch, string> changeSet)
    {
        foreach (Change<ISearch, string> change in changeSet)
        {
            // Only Add and Remove are handled; any other change reason is ignored, so an existing
            // item keeps the view model it was created with.
            switch (change.Reason)
            {
                case ChangeReason.Add:
                    AddSearch(change.Current);
                    break;

                case ChangeReason.Remove:
                    RemoveSearch(change.Current);
                    break;
            }
        }
    }

    private void AddSearch(ISearch search)
    {
        // Each item is built with the context that is current when the add arrives and is appended
        // at the end in stream order.
        RecentSearches.Add(_historyItemViewModelFactory.CreateViewModel((search, _context)));
        UpdateHasRecentSearches();
    }

    private void RemoveSearch(ISearch search)
    {
        // Finds the item to remove by matching its Id to the removed search's Id.
        var recentSearch = RecentSearches.FirstOrDefault(s => s?.Id == search.Id);

        RecentSearches.Remove(recentSearch);
        DestroyRecentSearch(recentSearch);
        UpdateHasRecentSearches();
    }

    private void UpdateHasRecentSearches()
    {
        var hasRecentSearches = RecentSearches.Count > 0;
        SetProperty(ref _hasRecentSearches, hasRecentSearches, nameof(HasRecentSearches));
    }

    private void DestroyRecentSearch(SearchHistoryItemViewModel searchItem)
    {
        searchItem.Destroy();
    }

    public void Destroy()
    {
        _recentSearchesChangeSubscription?.Dispose();
        // Releases the stream and each item view model without clearing the collection.
        RecentSearches?.ForEach(DestroyRecentSearch);
    }
}
