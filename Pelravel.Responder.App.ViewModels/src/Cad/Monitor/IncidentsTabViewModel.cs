/*
 * Keeps a live set of incident view models, each backed by a map graphic, in step with the CAD
 * service's incident change stream, and shows that one set through a list view and a table view.
 * Each view hides incidents that are closed, not visible for the current unit, or rejected by the
 * shared monitor filter, and writes the result back onto the incident. Initialize must run before
 * anything else: it builds the views, the sort options and the change subscription.
 * InitialiseFilter must then supply the filter before the first incident is added, because
 * AddIncident, NoItemText and the count all read it.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor
{
    public class IncidentsTabViewModel : 
        BaseMonitorItemsViewModel,
        IContainBookOnState,
        ICadMapItemCollection<ICadMonitorMapItem>
    {
        private readonly ICadService _cadService;
        /// <summary>
        /// Holds the incident view models keyed by IncidentId; adding and removing go through
        /// ContainsKey and Remove with that key.
        /// </summary>
        private readonly CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel> _incidents;
        /// <summary>
        /// Disposed in Destroy before the incidents are torn down, so no add can arrive during
        /// teardown.
        /// </summary>
        private IDisposable _incidentChangeSubscription;
        /// <summary>
        /// Null until InitialiseFilter runs; FilterIncident and UpdateFilterCount allow for that,
        /// but AddIncident and NoItemText do not.
        /// </summary>
        private CadMonitorFilterViewModel _filter;
#nullable disable
        private ICollectionView _listCollectionView;
        private ICollectionView _tableCollectionView;
        private CadIncidentViewModel _selectedItem;

        public IncidentsTabViewModel(ILogger<IncidentsTabViewModel> logger,
                                     IUiContext uiContext,
                                     ICadService cadService,
                                     ICadBookOnStateViewModel bookOnState,
                                     ICadCodedValueSource codedValueSource)
            : base(logger, uiContext, cadService, bookOnState, codedValueSource)
        {
            _cadService = cadService;
            _incidents = new CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel>(bookOnState);
        }

        public override void Initialize(IMapContext mapContext, INavigationContext navigationContext)
        {            
            base.Initialize(mapContext, navigationContext);
            _incidents.Initialize(mapContext, Resources.Cad_IncidentLayer);
            // The layer is configured only when Initialize produced one; AddIncident later calls
            // _incidents.Layer.AddGraphic() without this check.
            if (_incidents.Layer is { } layer)
            {
                layer.ConfigureIncidentLayer();
            }
            // Both views are built over the same _incidents source, so the list and the table show
            // the same items but each has its own sort and filter pass.
            _listCollectionView = _uiContext.CollectionViewManager.GetListView(_incidents);            
            _tableCollectionView = _uiContext.CollectionViewManager.GetListView(_incidents);
            InitialiseIncidentCollection(_listCollectionView);
            InitialiseIncidentCollection(_tableCollectionView);
            InitialiseListSort();
            // This call does nothing on the first run because _filter is still null, and
            // InitialiseFilter repeats it once the filter arrives.
            UpdateFilterCount();
            // The stream is observed on the UI scheduler, so OnIncidentsChanged and the collection
            // changes it makes run on the dispatcher thread.
            _incidentChangeSubscription = _cadService.ConnectToIncidentChanges()
                                                     .ObserveOn(_uiContext.DispatchService.Scheduler)
                                                     .Subscribe(OnIncidentsChanged);
        }

        public SortByCollection SortByCollection { get; private set; }

        public override string AutomationId => "MonitorIncidents";

        public override string Title => Resources.Cad_IncidentPlural;

        public override string Icon => null;

        public CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel> Incidents => _incidents;

        public ICollectionView ListCollectionView => _listCollectionView;

        public ICollectionView TableCollectionView => _tableCollectionView;

        public CadMonitorFilterViewModel Filter => _filter;

        public CadIncidentViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // SelectAndPan runs only when the value actually changes; setting the same
                // incident again does nothing.
                if (SetProperty(ref _selectedItem, value))
                {
                    OnSelectedItemChanged();
                }
            }
        }

        public void InitialiseFilter(CadMonitorFilterViewModel filter)
        {
            // The handler is attached once per call, so calling this twice would attach it twice;
            // Destroy detaches it only once.
            _filter = filter;
            _filter.FilterChanged += FilterOnFilterChanged;
            UpdateFilterCount();
            RaisePropertyChanged(nameof(Filter));
        }

        private void InitialiseIncidentCollection(ICollectionView collectionView)
        {
            collectionView.IsLiveSorting = true;
            // Live filtering watches these properties on each item, so a change to one of them
            // re-checks that item against FilterIncident without a full RefreshFilter.
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.IsVisibleForCurrentUnit));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.ModifyingCircumstances));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.IncidentNumber));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.IncidentRelationship));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.NatureAndModifyingCircumstances));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.Priority));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.LocationSummary));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.Beat));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.AgencyCode));
            collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.IsClosed));
            collectionView.IsLiveFiltering = true;
            // The cast assumes every item in the source is a CadIncidentViewModel; any other item
            // type would throw here.
            collectionView.Filter += o => FilterIncident((CadIncidentViewModel)o);
            collectionView.CollectionChanged += CollectionViewOnCollectionChanged;
        }

        private void InitialiseListSort()
        {
            // The selectable sort options are bound to the list view only.
            SortByCollection = new SortByCollection(_listCollectionView,
                                                    new SortByViewModel(Resources.Cad_SortPriority, Resources.Cad_SortHighest,
                                                                        nameof(CadIncidentViewModel.PriorityOrder), SortDirection.Ascending),
                                                    new SortByViewModel(Resources.Cad_SortPriority, Resources.Cad_SortLowest,
                                                                        nameof(CadIncidentViewModel.PriorityOrder), SortDirection.Descending),
                                                    new SortByViewModel(Resources.Cad_SortCreationTime, Resources.Cad_SortOldest,
                                                                        nameof(CadIncidentViewModel.CreatedDateTime), SortDirection.Ascending),
                                                    new SortByViewModel(Resources.Cad_SortCreationTime, Resources.Cad_SortNewest,
                                                                        nameof(CadIncidentViewModel.CreatedDateTime), SortDirection.Descending),
                                                    new SortByViewModel(Resources.Cad_HeaderType, Resources.Cad_SortAZ,
                                                                        nameof(CadIncidentViewModel.NatureAndModifyingCircumstances), SortDirection.Ascending),
                                                    new SortByViewModel(Resources.Cad_HeaderType, Resources.Cad_SortZA,
                                                                        nameof(CadIncidentViewModel.NatureAndModifyingCircumstances), SortDirection.Descending));
            // The table view takes its sort once, from whichever option SortByCollection reports
            // as selected at construction.
            _tableCollectionView.SortDescriptions.Add(SortByCollection.SelectedItem.ToSortDescription());
        }

        private void OnSelectedItemChanged()
        {
            SelectedItem?.SelectAndPan();
        }

        public IReadOnlyCollection<ICadMonitorMapItem> GetSelectedItems()
        {
            // With zero or one selected incident, the private field is synced through SetProperty,
            // which skips the setter and so skips SelectAndPan. For example, one selected incident
            // becomes SelectedItem, and none clears it to null. With two or more, SelectedItem
            // keeps its previous value.
            var incidents = _incidents.SelectedItems;
            if (incidents.Count <= 1)
            {
                var incident = incidents.FirstOrDefault();
                SetProperty(ref _selectedItem, incident, nameof(SelectedItem));
            }
            return incidents;
        }

        private void FilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
        {
            // Filter changes that do not touch incidents cause no refresh here.
            if (e.AffectsIncidents)
            {
                RefreshFilter();
                RaisePropertyChanged(nameof(NoItemText));
            }
        }

        public string NoItemText
        {
            get
            {
                // Shows the search-specific message whenever search text is present, for example
                // with the search text "fire". Otherwise it shows the generic no-incidents text.
                if (!string.IsNullOrEmpty(Filter.SearchFilter.SearchText))
                {
                    return string.Format(Resources.Cad_MonitorFilterNoItemsForSearch, Filter.SearchFilter.SearchText);
                }

                return Resources.Cad_MonitorFilterNoIncidents;
            }
        }

        private void RefreshFilter()
        {
            // A refresh re-runs FilterIncident for every item in both views, so each incident is
            // evaluated twice.
            _listCollectionView?.Refresh();
            TableCollectionView?.Refresh();
        }

        private bool FilterIncident(CadIncidentViewModel incident)
        {
            // With no filter yet, only the unit-visibility and closed checks apply.
            var include = incident.IsVisibleForCurrentUnit &&
                          !incident.IsClosed &&
                          (_filter is null || _filter.ShowIncident(incident.Incident));
            // IsVisible is written as a side effect on every evaluation; both views compute the
            // same result, so the second write matches the first.
            incident.IsVisible = include;
            return include;
        }

        private void OnIncidentsChanged(IChangeSet<ICadIncident, string> changeSet)
        {
            foreach (var change in changeSet)
            {
                // Only Add and Remove act; any other change reason falls through the switch with
                // no effect.
                switch (change.Reason)
                {
                    case ChangeReason.Add:
                        AddIncident(change.Current);
                        break;
                    case ChangeReason.Remove:
                        RemoveIncident(change.Current);
                        break;
                }
            }
        }

        private void AddIncident(ICadIncident incident)
        {
            // A duplicate Add for a known IncidentId is ignored, so no second graphic or view
            // model is created.
            if (!_incidents.ContainsKey(incident.IncidentId))
            {
                // The incident's map graphic is created on the layer here and passed to the new
                // view model.
                var incidentViewModel = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentViewModel, IMapContext, IMapGraphic, ICadIncident, INavigationContext>(MapContext,
                    _incidents.Layer.AddGraphic(),
                    incident,
                    NavigationContext);
                _incidents.Add(incidentViewModel);
                // This needs Filter already set; it has no null check.
                incidentViewModel.InitialiseFilter(Filter.SearchFilter);
            }
        }

        private void RemoveIncident(ICadIncident incident)
        {
            // A Remove for an unknown IncidentId does nothing.
            if (_incidents.Remove(incident.IncidentId, out var incidentViewModel))
            {
                DestroyIncident(incidentViewModel);
            }
        }

        private void DestroyIncident(CadIncidentViewModel cadIncident)
        {
            cadIncident.Destroy();
        }

        private void CollectionViewOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateFilterCount();
        }

        private void UpdateFilterCount()
        {
            if (_filter is not null)
            {
                // The count is taken from the list view only; the table view's collection changes
                // also trigger this call but do not supply the number.
                _filter.IncidentCount = _listCollectionView?.Count;
            }
        }

        public override void Destroy()
        {
            // Teardown runs in this order: unhook events, stop the incident stream, destroy each
            // incident view model, then destroy the layer that held their graphics.
            base.Destroy();
            if (_filter is not null)
            {
                _filter.FilterChanged -= FilterOnFilterChanged;
            }
            SortByCollection?.Destroy();
            if (_listCollectionView is not null)
            {
                _listCollectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
                _listCollectionView.Destroy();
            }
            if (TableCollectionView is not null)
            {
                TableCollectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
                TableCollectionView.Destroy();
            }
            _incidentChangeSubscription?.Dispose();
            _incidents?.ForEach(DestroyIncident);
            _incidents?.Destroy();
        }
    }
}
