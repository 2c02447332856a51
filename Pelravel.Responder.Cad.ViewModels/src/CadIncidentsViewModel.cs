/*
 * Keeps the live incident list for the monitor. It subscribes to the service's incident change
 * stream on the UI scheduler and turns added and removed incidents into incident view models held
 * in a book-on-aware map graphics layer, keyed by incident id. A collection view over that layer
 * sorts by the chosen option, with incident number as a tie-break, and filters by unit visibility
 * and the optional monitor filter, whose incident count follows the view's count. Initialize
 * builds the layer and the view before subscribing to changes; Destroy unhooks everything in
 * reverse.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reactive.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels;

/// <summary>
/// The cad incidents view model
/// </summary>
public class CadIncidentsViewModel : BaseMonitorTabViewModel, IContainBookOnState, ICadMonitorItemCollection
{
    private readonly ILogger<CadIncidentsViewModel> _logger;
    private readonly IUiContext _context;
    private readonly ICadService _cadService;
    /// <summary>
    /// Holds both the map graphics and the list items, looked up by incident id when adding and
    /// removing.
    /// </summary>
    private readonly CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel> _incidents;
    private IDisposable _incidentChangeSubscription;
    private CadMonitorFilterViewModel _filter;
    private ICollectionView _collectionView;
        
    /// <summary>
    /// Initializes a new instance of the <see cref="CadIncidentsViewModel"/> class.
    /// </summary>
    /// <param name="logger">The logger</param>
    /// <param name="uiContext">The ui context</param>
    /// <param name="cadService">The cad service</param>
    public CadIncidentsViewModel(ILogger<CadIncidentsViewModel> logger, IUiContext  uiContext, ICadService cadService, ICadBookOnStateViewModel bookOnState)
    {
        BookOnState = bookOnState;
        _logger = logger;
        _context = uiContext;
        _cadService = cadService;
        _incidents = new CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel>(bookOnState);
    }

    /// <summary>
    /// Initializes the specified map context.
    /// </summary>
    /// <param name="mapContext">The map context.</param>
    public override void Initialize(IMapContext mapContext)
    {
        base.Initialize(mapContext);
            
        // The layer must exist before the collection view is created over it and before any
        // incident arrives.
        _incidents.Initialize(mapContext, Resources.Cad_IncidentLayer);
        _incidents.Layer?.ConfigureIncidentLayer();
            
        InitialiseIncidentCollection();
        // ObserveOn moves change handling onto the UI dispatcher, so the layer and its view are
        // only changed on that scheduler.
        _incidentChangeSubscription = _cadService.ConnectToIncidentChanges().ObserveOn(_context.DispatchService.Scheduler).Subscribe(OnIncidentsChanged);
    }

    /// <summary>
    /// Gets the book on state.
    /// </summary>
    public ICadBookOnStateViewModel BookOnState { get; }

    /// <summary>
    /// Gets the sort by collection.
    /// </summary>
    public SortByCollection SortByCollection { get; private set; }

    /// <inheritdoc />
    public override string AutomationId => "MonitorIncidents";

    /// <inheritdoc />
    public override string Title => Resources.Cad_IncidentPlural;

    /// <inheritdoc />
    public override string Icon => null;

    /// <summary>
    /// Gets the incidents.
    /// </summary>
    public CadBookOnAwareMapGraphicsLayer<CadIncidentViewModel> Incidents => _incidents;

    /// <summary>
    /// Gets the filter.
    /// </summary>
    public CadMonitorFilterViewModel Filter => _filter;

    /// <summary>
    /// Initialises the filter.
    /// </summary>
    /// <param name="filter">The filter.</param>
    public void InitialiseFilter(CadMonitorFilterViewModel filter)
    {
        _filter = filter;
        _filter.FilterChanged += FilterOnFilterChanged;
        // Before Initialize the collection view is null, so the count is set to null until the
        // view exists.
        UpdateFilterCount();
        // Filter has no setter, so its change is announced by hand.
        RaisePropertyChanged(nameof(Filter));
    }

    /// <summary>
    /// Initialises the incident collection.
    /// </summary>
    private void InitialiseIncidentCollection()
    {
        // Must run first, because UpdateSorting at the end reads SortByCollection.
        InitialiseSort();

        // create a collection view using the ui context.
        _collectionView = _context.CollectionViewManager.GetDefaultView(_incidents);
        // Live filtering re-checks an item when IsVisibleForCurrentUnit changes; the monitor
        // filter criteria need an explicit Refresh instead.
        _collectionView.IsLiveSorting = true;
        _collectionView.LiveFilteringProperties.Add(nameof(CadIncidentViewModel.IsVisibleForCurrentUnit));
        _collectionView.IsLiveFiltering = true; 
        // Every item passes through FilterIncident, which also writes the result back to the item.
        _collectionView.Filter += o => FilterIncident((CadIncidentViewModel)o);
        _collectionView.CollectionChanged += CollectionViewOnCollectionChanged;
            
        UpdateFilterCount();
        UpdateSorting();
    }

    /// <summary>
    /// Initialises the sort.
    /// </summary>
    private void InitialiseSort()
    {
        // Six choices, two directions each for priority order, creation time and nature text.
        SortByCollection = new SortByCollection(new[]
        {
            new SortByViewModel(Resources.Cad_SortPriority, Resources.Cad_SortHighest, nameof(CadIncidentViewModel.PriorityOrder), SortDirection.Ascending),
            new SortByViewModel(Resources.Cad_SortPriority, Resources.Cad_SortLowest, nameof(CadIncidentViewModel.PriorityOrder), SortDirection.Descending),
            new SortByViewModel(Resources.Cad_SortCreationTime, Resources.Cad_SortOldest, nameof(CadIncidentViewModel.CreatedDateTime), SortDirection.Ascending),
            new SortByViewModel(Resources.Cad_SortCreationTime, Resources.Cad_SortNewest, nameof(CadIncidentViewModel.CreatedDateTime), SortDirection.Descending),
            new SortByViewModel(Resources.Cad_SortIncidentNature, Resources.Cad_SortAZ, nameof(CadIncidentViewModel.NatureAndModifyingCircumstances), SortDirection.Ascending),
            new SortByViewModel(Resources.Cad_SortIncidentNature, Resources.Cad_SortZA, nameof(CadIncidentViewModel.NatureAndModifyingCircumstances), SortDirection.Descending),
        });

        SortByCollection.SelectedItemChanged += OnSortBySelectedItemChanged;
    }

    /// <summary>
    /// Gets the selected items.
    /// </summary>
    /// <returns></returns>
    public IReadOnlyCollection<ICadMonitorItem> GetSelectedItems()
    {
        // Returns the layer's own selection, used by the map view when building detail panels.
        return _incidents.SelectedItems;
    }

    /// <summary>
    /// Called when [sort by selected item changed].
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event args.</param>
    private void OnSortBySelectedItemChanged(object sender, EventArgs e)
    {
        UpdateSorting();
    }

    /// <summary>
    /// Updates the sorting.
    /// </summary>
    private void UpdateSorting()
    {
        // Cleared first so a previous choice never stays as the primary sort.
        _collectionView.SortDescriptions.Clear();
        if (SortByCollection.SelectedItem != null)
        {
            _collectionView.SortDescriptions.Add(SortByCollection.SelectedItem.ToSortDescription());
            // Incident number breaks ties: two incidents with the same priority order list by
            // ascending number; with no selection the view is left unsorted.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadIncidentViewModel.IncidentNumber), SortDirection.Ascending));
        }
    }

    /// <summary>
    /// Filters the on filter changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The instance containing the event data.</param>
    private void FilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
    {
        // Filter changes that do not affect incidents leave the view untouched.
        if (e.AffectsIncidents)
        {
            RefreshFilter();
        }
    }
        
    /// <summary>
    /// Refreshes the filter.
    /// </summary>
    private void RefreshFilter()
    {
        // Re-runs FilterIncident for every item; safe to call before the view exists.
        _collectionView?.Refresh();
    }

    /// <summary>
    /// Filters the incident.
    /// </summary>
    /// <param name="incident">The incident.</param>
    /// <returns></returns>
    private bool FilterIncident(CadIncidentViewModel incident)
    {
        // Both conditions must hold; e.g. an incident visible for the unit but rejected by the
        // monitor filter is hidden, and with no filter only unit visibility counts.
        var isVisible = incident.IsVisibleForCurrentUnit && (_filter == null || _filter.ShowIncident(incident.Incident));
        // Stores the outcome on the incident so its visibility follows the list filter.
        incident.IsVisible = isVisible;
        return isVisible;
    }

    /// <summary>
    /// Called when [incidents changed].
    /// </summary>
    /// <param name="changeSet">The change set.</param>
    private void OnIncidentsChanged(IChangeSet<ICadIncident, string> changeSet)
    {
        foreach (var change in changeSet)
        {
            // Only adds and removes are handled here; changes to an existing incident reach the
            // list through its IncidentUpdated event instead.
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

    /// <summary>
    /// Adds the incident.
    /// </summary>
    /// <param name="incident">The incident.</param>
    private void AddIncident(ICadIncident incident)
    {
        // A repeated add for an id already present is ignored, so each incident has one view model
        // and one graphic.
        if (!_incidents.ContainsKey(incident.IncidentId))
        {
            // A new graphic is added to the layer and handed to the created view model together
            // with the map context and the incident.
            var cadIncident = _context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentViewModel, IMapContext, IMapGraphic, ICadIncident>(MapContext, _incidents.Layer.AddGraphic(null, null, null), incident);
            _incidents.Add(cadIncident);
            // Subscribed after adding and removed in DestroyIncident.
            cadIncident.IncidentUpdated += IncidentViewModelUpdated;
        }
    }

    private void IncidentViewModelUpdated(object? sender, EventArgs e)
    {
        // Any update to one incident refreshes the whole view, since the change may alter whether
        // it passes the filter or where it sorts.
        RefreshFilter();
    }

    /// <summary>
    /// Removes the incident.
    /// </summary>
    /// <param name="incident">The incident.</param>
    private void RemoveIncident(ICadIncident incident)
    {
        // Removal by id returns the view model only when it was present, so unknown ids are
        // ignored.
        if (_incidents.Remove(incident.IncidentId,
            out var cadIncident))
        {
            DestroyIncident(cadIncident);
        }
    }

    /// <summary>
    /// Destroys the incident.
    /// </summary>
    /// <param name="cadIncident">The cad incident.</param>
    private void DestroyIncident(CadIncidentViewModel cadIncident)
    {
        // The handler is unhooked before destroying, so a destroyed incident no longer triggers
        // refreshes.
        cadIncident.IncidentUpdated -= IncidentViewModelUpdated;
        cadIncident.Destroy();
    }

    /// <summary>
    /// Called when [collection view on collection changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
    private void CollectionViewOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Every change to the filtered view, including refreshes, pushes the new count to the
        // filter.
        UpdateFilterCount();
    }

    /// <summary>
    /// Updates the filter count.
    /// </summary>
    private void UpdateFilterCount()
    {
        if (_filter != null)
        {
            // Count is nullable, so a missing view gives a null count.
            _filter.IncidentCount = _collectionView?.Count;
        }
    }
        
    /// <summary>
    /// Destroys the incidents.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        if (_filter != null) _filter.FilterChanged -= FilterOnFilterChanged;
            
        if (SortByCollection != null)
        {
            SortByCollection.SelectedItemChanged -= OnSortBySelectedItemChanged;
            SortByCollection.Destroy();
        }

        if (_collectionView != null)
        {
            _collectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
            _collectionView.Destroy();
        }

        // The change subscription is disposed before the incidents are destroyed, so no new adds
        // arrive mid-teardown.
        _incidentChangeSubscription?.Dispose();
        // Each remaining incident is unhooked and destroyed before the layer itself.
        _incidents?.ForEach(DestroyIncident);
        _incidents?.Destroy();
    }
}
