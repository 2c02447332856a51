/*
 * Keeps the list of past searches for the current search context and rebuilds it whenever the
 * context or the grouping toggle changes. SetContext stores the SearchInfo, loads the saved
 * grouping choice when grouping can be shown, and then calls UpdateRecentSearches.
 * UpdateRecentSearches tears down the old cache, subscription and collection view, creates a flat
 * or grouped cache, binds its filtered items into RecentSearches, and builds a collection view
 * over them. A filter change only refreshes the existing cache, so FilterItem runs again on every
 * item. SetContext must run before RecentSearches, Info or CollectionView are read, because their
 * fields start out null.
 */
using System;
using System.Collections.ObjectModel;
using DynamicData;
using DynamicData.Binding;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.System;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory
{
    public class SearchHistoryViewModel : BaseViewModel, IDestructible
    {
        private readonly IUiContext _uiContext;
        private readonly IFeatureService _featureService;
        private readonly IUserPreferencesService _userPreferencesService;

        /// <summary>
        /// Replaced by the Bind call on every rebuild, so views must re-read RecentSearches after a
        /// property change rather than keep the old instance.
        /// </summary>
        private ReadOnlyObservableCollection<ISearchHistoryItemViewModel> _recentSearches = null!;
        private ICollectionView _collectionView = null!;
        private SearchInfo _info = null!;

        private ISearchHistoryCache? _searchHistoryCache;
        private IDisposable? _cacheChanges;
        private bool _isGrouped;

        public SearchHistoryViewModel(IUiContext context, IFeatureService featureService, IUserPreferencesService userPreferencesService)
        {
            _uiContext = context;
            _featureService = featureService;
            _userPreferencesService = userPreferencesService;
            Filter = new SearchHistoryFilter();

            Filter.FilterChanged += OnFilterChanged;
        }

        public ReadOnlyObservableCollection<ISearchHistoryItemViewModel> RecentSearches => _recentSearches;

        public ICollectionView CollectionView => _collectionView;

        public SearchHistoryFilter Filter { get; }

        public SearchInfo Info => _info;

        public bool IsFilteringVisible => _featureService.IsCadEnabled();

        /// <summary>
        /// This is false while no context has been set, because the property pattern fails on a
        /// null _info.
        /// </summary>
        public bool IsGroupingVisible => _featureService.IsCadEnabled() && _info is { IsEntitySearch: false };

        public bool IsGrouped
        {
            get => _isGrouped;
            set
            {
                // SetProperty reports true only when the value actually changes, so setting the
                // same value neither saves the preference nor rebuilds the list.
                if (SetProperty(ref _isGrouped, value))
                {
                    OnIsGroupedChanged();
                }
            }
        }

        private void OnIsGroupedChanged()
        {
            // The preference is saved before the rebuild, so it is stored even if the rebuild
            // throws.
            _userPreferencesService.UpdateSearchGroupingToggledPreference(_isGrouped);
            UpdateRecentSearches();
        }

        public void SetContext(SearchInfo info)
        {
            SetProperty(ref _info, info, nameof(Info));

            // The saved choice is written through SetProperty on the field, not through the
            // IsGrouped setter. This avoids OnIsGroupedChanged, which would save the same
            // preference back and rebuild a second time before the call below. When grouping isn't
            // visible, the previous _isGrouped value is kept.
            if (IsGroupingVisible)
            {
                var isGrouped = _userPreferencesService.GetUserPreferences().IsSearchGroupingToggled;
                SetProperty(ref _isGrouped, isGrouped, nameof(IsGrouped));
            }

            UpdateRecentSearches();
        }

        private void UpdateRecentSearches()
        {
            // The old subscription must be disposed before _recentSearches is rebound; otherwise
            // the old cache would keep pushing changes into a collection that nothing shows.
            DestroyCache();

            _searchHistoryCache = CreateInitializedCache(_info);

            // Connect replays the items already in the cache and then their changes. Filter keeps
            // only items that pass FilterItem, and Bind assigns a new read-only collection to
            // _recentSearches.
            _cacheChanges = _searchHistoryCache.Cache.Connect()
                .Filter(FilterItem)
                .Bind(out _recentSearches)
                .Subscribe();

            // Bind assigns the field directly and raises nothing, so bindings learn of the new
            // instance only through this notification.
            RaisePropertyChanged(nameof(RecentSearches));

            _collectionView = _uiContext.CreateSearchHistoryCollectionView(RecentSearches, !IsGroupingVisible);
        }

        private bool FilterItem(ISearchHistoryItemViewModel item)
        {
            // An item is shown only if its own ShowItem flag is set and, when a filter is active,
            // it matches that filter.
            return item.ShowItem && (!Filter.IsFiltering || item.ContainsFilter(Filter));
        }

        private void OnFilterChanged(object? sender, EventArgs e)
        {
            // Refresh re-evaluates FilterItem for every cached item. The null checks make filter
            // changes that happen before the first SetContext do nothing.
            _searchHistoryCache?.Cache?.Refresh();
        }

        private ISearchHistoryCache CreateInitializedCache(SearchInfo info)
        {
            ISearchHistoryCache cache;

            // Entity searches always get the flat cache, even when the saved preference has
            // IsGrouped set to true.
            if (IsGrouped == false || info.IsEntitySearch)
            {
                cache = _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchHistoryCache, SearchInfo, SearchHistoryFilter>(info, Filter);
            }
            else
            {
                cache = _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchHistoryCacheGrouped, SearchInfo, SearchHistoryFilter>(info, Filter);
            }

            return cache;
        }

        private void DestroyCache()
        {
            // The subscription is disposed before the cache is destroyed. The null checks cover
            // the first rebuild, when no cache or collection view exists yet.
            _cacheChanges?.Dispose();
            _searchHistoryCache?.Destroy();
            _collectionView?.Destroy();
        }

        public void Destroy()
        {
            Filter.FilterChanged -= OnFilterChanged;
            DestroyCache();
        }
    }
}
