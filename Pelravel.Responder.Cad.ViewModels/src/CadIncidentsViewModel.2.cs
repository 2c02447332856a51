/*
 * Keeps the monitor tab's incident list in step with the CAD service: Initialize subscribes to the
 * service's incident change stream on the UI scheduler, creating a view model and map graphic for
 * each new incident id and destroying the one for each removed id. A collection view over the
 * layer filters items by unit visibility and the optional filter, sorts them by the chosen option
 * then incident number, and pushes its count into the filter's IncidentCount. Selecting an
 * incident's graphic feeds the Selector and selects this tab. InitialiseFilter may run before or
 * after Initialize; either way the count is set once the view exists.
 */
using System;
using System.Collections.Specialized;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using DynamicData;
using System.Reactive.Linq;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.ViewModels;

public
    class
    CadIncidentsViewModel
    :
        BaseMonitorTabViewModel,
        IContainBookOnState
{
    private readonly Microsoft.Extensions.Logging.ILogger<CadIncidentsViewModel> _logger;

    private readonly IUiContext _context;

    private readonly ICadService _cadService;

    /// <summary>
    /// Keyed by incident id, which AddIncident and RemoveIncident use to find entries.
    /// </summary>
    private readonly CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel> _incidents;

    /// <summary>
    /// Disposed in Destroy to stop further adds and removes.
    /// </summary>
    private IDisposable _incidentChangeSubscription;

    private CadMonitorFilterViewModel _filter;
    /// <summary>
    /// Null until Initialize builds the view, which is why its users null-check it.
    /// </summary>
    private ICollectionView _collectionView;

    public
        CadIncidentsViewModel(
            Microsoft.Extensions.Logging.ILogger<CadIncidentsViewModel> logger,
            IUiContext uiContext,
            ICadService cadService,
            ICadBookOnStateViewModel bookOnState)
    {
        BookOnState = bookOnState;

        _logger = logger;
        _context = uiContext;
        _cadService = cadService;

        Selector = new CadMonitorSelector();

        _incidents = new CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel>(bookOnState);
    }

    public
        override
        void
        Initialize(
           IMapContext mapContext)
    {
        base.Initialize(mapContext);

        // Must come before the collection view is built, because the view is created over this
        // layer.
        _incidents.Initialize(mapContext, Resources.Cad_IncidentLayer);

        // Built before subscribing so the view, its filter and its sort exist when the first
        // incidents are added.
        InitialiseIncidentCollection();

        _incidentChangeSubscription = _cadService.ConnectToIncidentChanges()
            .ObserveOn(_context.DispatchService.Scheduler)
            .Subscribe(OnIncidentsChanged);
    }

    #region INotifyOnBookOnState Members

    public
        ICadBookOnStateViewModel
        BookOnState { get; }

    #endregion

    #region Methods

    public
        SortByCollection
        SortByCollection
    {
        get;
        private set;
    }
    public
        override
        string
        Title
    {
        get
        {
            return Resources.Cad_IncidentPlural;
        }
    }

    public
        override
        string
        Icon
    {
        get
        {
            return null;
        }
    }

    public
        CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel>
        Incidents
    {
        get
        {
            return _incidents;
        }
    }

    public
        CadMonitorSelector
        Selector
    {
        get;
    }

    public
        CadMonitorFilterViewModel
        Filter
    {
        get { return _filter; }
    }

    protected override void OnIsSelectedChanged()
    {
        // Only selection brings the layer forward; deselecting leaves the layer order unchanged.
        if (IsSelected)
            _incidents.Layer.RequestBringToFront();
    }

    public
        void
        InitialiseFilter(
            CadMonitorFilterViewModel filter)
    {
        _filter = filter;
        _filter.FilterChanged += FilterOnFilterChanged;

        // If the view does not exist yet, this sets the count to null;
        // InitialiseIncidentCollection sets it again later.
        UpdateFilterCount();
        RaisePropertyChanged(nameof(Filter));
    }

    #endregion Methods

    #region Incident CollectionView

    private
        void
        InitialiseIncidentCollection()
    {
        InitialiseSort();

        _collectionView =  _context.CollectionViewManager.GetDefaultView(_incidents);

        _collectionView.IsLiveSorting = true;
        // Live filtering re-runs the filter for an item when its IsVisibleForCurrentUnit changes,
        // without a full refresh.
        _collectionView.LiveFilteringProperties.Add("IsVisibleForCurrentUnit");
        _collectionView.IsLiveFiltering = true;
        // The cast holds because the layer only holds CadIncidentViewModel items.
        _collectionView.Filter += o => FilterIncident((CadIncidentViewModel)o);

        _collectionView.CollectionChanged += CollectionViewOnCollectionChanged;

        UpdateFilterCount();
        UpdateSorting();
    }

    private
        void
        InitialiseSort()
    {
        // Six options, an ascending and a descending one for each of priority, creation time and
        // nature.
        SortByCollection =
            new
                SortByCollection(
                    [
                        new
                            SortByViewModel(
                                Resources.Cad_SortPriority,
                                Resources.Cad_SortHighest,
                                nameof(CadIncidentViewModel.PriorityOrder),
                                SortDirection.Ascending),
                        new
                            SortByViewModel(
                                Resources.Cad_SortPriority,
                                Resources.Cad_SortLowest,
                                nameof(CadIncidentViewModel.PriorityOrder),
                                SortDirection.Descending),
                        new
                            SortByViewModel(
                                Resources.Cad_SortCreationTime,
                                Resources.Cad_SortOldest,
                                nameof(CadIncidentViewModel.CreatedDateTime),
                                SortDirection.Ascending),
                        new
                            SortByViewModel(
                                Resources.Cad_SortCreationTime,
                                Resources.Cad_SortNewest,
                                nameof(CadIncidentViewModel.CreatedDateTime),
                                SortDirection.Descending),
                        new
                            SortByViewModel(
                                Resources.Cad_SortIncidentNature,
                                Resources.Cad_SortAZ,
                                nameof(CadIncidentViewModel.Nature),
                                SortDirection.Ascending),
                        new
                            SortByViewModel(
                                Resources.Cad_SortIncidentNature,
                                Resources.Cad_SortZA,
                                nameof(CadIncidentViewModel.Nature),
                                SortDirection.Descending),
                    ]);

        SortByCollection.SelectedItemChanged += OnSortBySelectedItemChanged;
    }

    private
        void
        OnSortBySelectedItemChanged(
            object sender,
            EventArgs e)
    {
        UpdateSorting();
    }

    private
        void
        UpdateSorting()
    {
        // Cleared first so switching options replaces the sort rather than stacking descriptions.
        _collectionView.SortDescriptions.Clear();

        if(SortByCollection.SelectedItem != null)
        {
            _collectionView.SortDescriptions.Add(SortByCollection.SelectedItem.ToSortDescription());
            // Incident number breaks ties, so two incidents of equal priority are ordered by
            // number; with no option selected the view stays unsorted.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadIncidentViewModel.IncidentNumber), SortDirection.Ascending));
        }
    }

    private
        void
        FilterOnFilterChanged(
            object sender,
            CadMonitorFilterEventArgs e)
    {
        // Filter changes that do not affect incidents skip the full refresh.
        if (e.AffectsIncidents)
        {
            RefreshFilter();
        }
    }

    private
        void
        RefreshFilter()
    {
        _collectionView?.Refresh();
    }

    private
        bool
        FilterIncident(
            CadIncidentViewModel incident)
    {
        // Example: an incident visible for the current unit with no filter set passes; the same
        // incident fails once a filter's ShowIncident returns false for it.
        var result = incident.IsVisibleForCurrentUnit && (_filter == null || _filter.ShowIncident(incident.Incident));

        // Each filter pass also writes the result onto the incident's IsVisible.
        incident.IsVisible = result;

        return result;
    }

    private
        void
        OnIncidentsChanged(
            IChangeSet<ICadIncident, string> changeSet)
    {
        // Only Add and Remove are acted on; other change reasons are ignored here.
        foreach(var change in changeSet)
        {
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

    private
        void
        AddIncident(
            ICadIncident incident)
    {
        // An id already in the layer is ignored, so a repeated Add creates no second graphic.
        if (!_incidents.ContainsKey(incident.IncidentId))
        {
            // The graphic is created first because the view model is built around it.
            var graphic = _incidents.Layer.AddGraphic();

            var incidentViewModel =  _context
                .ParameterizedViewModelFactory
                .CreateViewModel<CadIncidentViewModel, IMapContext, IMapGraphic, ICadIncident>
                    (MapContext,
                        graphic,
                        incident);

            _incidents.Add(incidentViewModel);

            // Both handlers are removed again in DestroyIncident.
            incidentViewModel.IncidentUpdated += IncidentViewModelUpdated;
            incidentViewModel.Graphic.SelectedChanged += IncidentOnSelectedChanged;
        }
    }

    private
        void
        IncidentViewModelUpdated(
            object sender,
            EventArgs e)
    {
        // Any incident update refreshes the whole view, re-running the filter for every item.
        RefreshFilter();
    }

    private
        void
        RemoveIncident(
            ICadIncident incident)
    {
        // Unknown ids are ignored; only a view model actually removed from the layer is destroyed.
        if (_incidents.Remove(incident.IncidentId, out var cadIncidentViewModel))
        {
            DestroyIncident(cadIncidentViewModel);
        }
    }

    private
        void
        DestroyIncident(
            CadIncidentViewModel cadIncident)
    {
        cadIncident.IncidentUpdated -= IncidentViewModelUpdated;
        cadIncident.Graphic.SelectedChanged -= IncidentOnSelectedChanged;
        cadIncident.Destroy();
    }

    private
        void
        IncidentOnSelectedChanged(
            object sender,
            EventArgs eventArgs)
    {
        if (sender is ICadMonitorItem cadMonitorItem)
        {
            if (cadMonitorItem.IsSelected)
            {
                // Selecting an item switches to this tab; deselecting leaves the tab selection
                // alone.
                IsSelected = true;
            }

            // Called for selection and deselection alike so the Selector tracks both.
            Selector.OnItemSelectionChange(cadMonitorItem);
        }
    }

    private
        void
        CollectionViewOnCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
    {
        UpdateFilterCount();
    }

    private
        void
        UpdateFilterCount()
    {
        if (_filter != null)
        {
            // Null while the view does not exist.
            _filter.IncidentCount = _collectionView?.Count;
        }
    }

    public
        override
        void
        Destroy()
    {
        base.Destroy();

        if (_filter != null)
        {
            _filter.FilterChanged -= FilterOnFilterChanged;
        }

        if (SortByCollection != null)
        {
            SortByCollection.SelectedItemChanged -= OnSortBySelectedItemChanged;
            SortByCollection.Destroy();
        }

        if (_collectionView != null)
        {
            _collectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
            ((IDestructible)_collectionView).Destroy();
        }

        // Stopped before the incidents are destroyed so no new incident arrives during teardown.
        _incidentChangeSubscription?.Dispose();

        // Each incident view model is unhooked and destroyed before the layer itself.
        _incidents?.ForEach(DestroyIncident);

        _incidents?.Destroy();
    }

    #endregion Incident CollectionView
}
