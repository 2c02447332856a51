/*
 * Lists the searches linked to an incident, sorted newest first, and hides searches whose results
 * have expired. Subscriptions work on two levels: the folder service emits the incident's folder,
 * and each folder's Searches change set is mirrored into a collection keyed by search id. Each
 * item in that collection is a SearchHistoryItemViewModel. A new folder or incident tears down the
 * previous search subscription and destroys its items before subscribing again. All mutation of
 * the collection happens on the dispatch scheduler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Queries
{
    public class CadIncidentQueriesViewModel : CadIncidentItemsBaseChild<SearchHistoryItemViewModel>
    {
        private readonly IIncidentFolderService _folderService;
        private readonly IFeatureService _featureService;
        private readonly SearchInfo _searchInfo;
        private readonly ICollectionView _collectionView;
        private readonly KeyedObservableCollection<SearchHistoryItemViewModel> _queries;
        private IDisposable _searchSubscription;
        private IDisposable _folderSubscription;
        private ActionCommandBase _showSearchCommand;

        public CadIncidentQueriesViewModel(ILogger<CadIncidentQueriesViewModel> logger, IUiContext context,
            IIncidentFolderService folderService, IFeatureService featureService)
            : base(logger, context, Resources.Cad_Queries)
        {
            _folderService = folderService;
            _featureService = featureService;
            _searchInfo = SearchInfo.WithoutEntitySearch("SearchRegion", false, true, true);
            // Keyed by search Id so that removals from the change set and SelectItemById can find
            // an item directly.
            _queries = new KeyedObservableCollection<SearchHistoryItemViewModel>(s => s.Id);
            _collectionView = _uiContext.CollectionViewManager.GetDefaultView(_queries);
            // Live sorting and live filtering re-evaluate items in place when DateTimeOccurred or
            // ResultsExpired change, so a search that expires disappears without being removed
            // from _queries.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(SearchHistoryItemViewModel.DateTimeOccurred), SortDirection.Descending));
            _collectionView.LiveFilteringProperties.Add(nameof(SearchHistoryItemViewModel.ResultsExpired));
            _collectionView.IsLiveSorting = true;
            _collectionView.IsLiveFiltering = true;
            _collectionView.Filter += o => FilterSearch((SearchHistoryItemViewModel)o);
        }

        /// <summary>
        /// Hidden until permissions are assigned.
        /// </summary>
        public override bool IsVisible => Permissions?.CanShowSearch ?? false;

        public override ObservableCollection<SearchHistoryItemViewModel> ObservableItems => _queries;

        public override string Icon => "IconSearch";

        public override string NoContentText => Resources.Cad_NoQueries;

        public override DisplayType? ForcedDisplayType => DisplayType.Master;

        public override bool HasCount => true;
        public override int Count => _queries.Count;

        public ActionCommandBase ShowSearchCommand => _showSearchCommand ??= CreateCommand<SearchHistoryItemViewModel>(UserAction.QueryViewed,
            ShowSearch);

        public override void SelectItemById(string id)
        {
            // An unknown id falls back to the first query; with no queries the selection becomes
            // null.
            SelectedItem = _queries.TryGetValue(id, out var result) ? result : _queries.FirstOrDefault();
        }

        /// <summary>
        /// Subscription is set up before the base initialisation, so SelectDefaultIfNull can run
        /// against whatever the folder has already delivered.
        /// </summary>
        protected override void OnCadIncidentInitialized(Services.Cad.Models.Incident.ICadIncident cadIncident)
        {
            SubscribeToIncidentLinks(cadIncident);
            base.OnCadIncidentInitialized(cadIncident);
            SelectDefaultIfNull();
        }

        private void ShowSearch(SearchHistoryItemViewModel search)
        {
            _uiContext.OpenCadSearchResultsDialog(search);
        }

        /// <summary>
        /// Old subscriptions are disposed first so a previous incident's folder cannot keep feeding
        /// items; a null incident leaves the list empty.
        /// </summary>
        private void SubscribeToIncidentLinks(Services.Cad.Models.Incident.ICadIncident cadIncident)
        {
            DestroyLinkSubscription();
            _folderSubscription?.Dispose();
            if (cadIncident != null)
            {
                // ObserveOn the dispatch scheduler ensures OnNext mutates the bound collection on
                // the UI context.
                _folderSubscription = _folderService.SubscribeForFolder(cadIncident.IncidentId)
                                                    .ObserveOn(_uiContext.DispatchService.Scheduler)
                                                    .Subscribe(OnNext);
            }
        }

        public void OnNext(IIncidentFolder value)
        {
            DestroyLinkSubscription();
            if (value != null)
            {
                // Passing true to OnItemRemoved makes DynamicData also invoke OnSearchRemoved for
                // items still present when this subscription is disposed, so each view model is
                // removed and destroyed then too.
                _searchSubscription = value.Searches.Connect()
                                                     .ObserveOn(_uiContext.DispatchService.Scheduler)
                                                     .OnItemRemoved(OnSearchRemoved, true)
                                                     .OnItemAdded(OnSearchAdded)
                                                     .Subscribe();
            }
        }

        /// <summary>
        /// The subscription is disposed before clearing so no callback adds items to the cleared
        /// collection; remaining items are destroyed individually because they own resources.
        /// </summary>
        private void DestroyLinkSubscription()
        {
            _searchSubscription?.Dispose();
            _searchSubscription = null;
            _queries.ForEach(DestroyRecentSearch);
            _queries.Clear();
            UpdateState();
        }

        private bool FilterSearch(SearchHistoryItemViewModel vm)
        {
            return !vm.ResultsExpired;
        }

        private void OnSearchAdded(ISearch search)
        {
            _queries.Add(CreateSearchViewModel(search));
            UpdateState();
        }

        private void OnSearchRemoved(ISearch search)
        {
            // Removal of an id that is not present is ignored, which covers items already cleared
            // by DestroyLinkSubscription.
            if (_queries.TryGetValue(search.Id, out var existingSearch))
            {
                _queries.Remove(existingSearch);
                DestroyRecentSearch(existingSearch);
                UpdateState();
            }
        }

        private SearchHistoryItemViewModel CreateSearchViewModel(ISearch search)
        {
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchHistoryItemViewModel,
                ISearch,
                SearchInfo,
                SearchHistoryFilter>(search, _searchInfo, SearchHistoryFilter.Empty);
        }

        protected override void OnPermissionsStateChanged()
        {
            base.OnPermissionsStateChanged();
            RaisePropertyChanged(nameof(IsVisible));
        }

        private static void DestroyRecentSearch(SearchHistoryItemViewModel searchItem)
        {
            searchItem.Destroy();
        }

        /// <summary>
        /// The folder subscription is disposed first so no new folder arrives while the collection
        /// view and the remaining search items are torn down.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            _folderSubscription?.Dispose();
            _collectionView?.Destroy();
            DestroyLinkSubscription();
        }

        public void OnCompleted()
        { }

        public void OnError(Exception error)
        { }
    }
}
