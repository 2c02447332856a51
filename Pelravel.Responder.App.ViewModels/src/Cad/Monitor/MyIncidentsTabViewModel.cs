/*
 * Shows the current unit's assigned incidents as a sorted list, a table and map graphics, and
 * shows the units of the unit's active incident on a second map layer. Changes in the current unit
 * and assignment updates are queued on the UI dispatcher, which rebuilds the subscriptions or
 * reconciles the incident collection against the latest assignments. The collection views and both
 * layers must exist before the first refresh, so Initialize must run before any event is handled.
 * Map selection is mirrored back into SelectedItem, and Destroy unsubscribes before tearing the
 * views and layers down.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Base;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor;

public class MyIncidentsTabViewModel : BaseMonitorItemsViewModel, IContainBookOnState, ICadMapItemCollection<ICadMonitorMapItem>
{
    /// <summary>
    /// Serves as both the bound observable collection and a lookup keyed by incident id, and owns
    /// the map layer that the incident graphics are added to.
    /// </summary>
    private readonly CadBookOnAwareMapGraphicsLayer<CadAssignedIncidentViewModel> _incidents;
    private readonly AssignedUnitsViewModel _units;
    private readonly IUiContext _context;
    private readonly ICadService _cadService;

    /// <summary>
    /// Holds the unit whose AssignmentsUpdated event is currently subscribed, so a change can be
    /// detected and the old subscription removed.
    /// </summary>
    private ICadUnit? _unit;
    private ICadUnitAssignedIncidents? _assignedIncidents;
    private LoggingActionCommand<CadAssignedIncidentViewModel>? _showDetailsCommand;
    private ActionCommandBase? _goToMonitorCommand;
    /// <summary>
    /// Id of the unit's active incident, whose assigned units are observed by _units.
    /// </summary>
    private string? _assignedIncidentId;
    private ICollectionView _listCollectionView;
    private ICollectionView _tableCollectionView;
    private CadIncidentViewModel? _selectedItem;

    /// <summary>
    /// Both layer collections are only created here; they are not attached to the map until
    /// Initialize supplies the map context.
    /// </summary>
    public MyIncidentsTabViewModel( ILogger<MyIncidentsTabViewModel> logger, IUiContext uiContext, ICadService cadService, ICadBookOnStateViewModel bookOnState, ICadCodedValueSource codedValueSource ) : base(logger, uiContext, cadService, bookOnState, codedValueSource)
    {
        _context = uiContext;
        _cadService = cadService;
        _incidents = new( bookOnState );
        _units = new AssignedUnitsViewModel( uiContext, bookOnState );
    }

    /// <summary>
    /// Order matters: the layers must be initialised before RefreshCurrentUnit adds graphics to
    /// _incidents.Layer, and both collection views must exist before RefreshIncidents calls Refresh
    /// on them.
    /// </summary>
    public override void Initialize(IMapContext mapContext, INavigationContext navigationContext)
    {
        base.Initialize(mapContext, navigationContext);

        _incidents.Initialize(mapContext, "Incidents");
        _incidents.Layer?.ConfigureIncidentLayer();

        _units.Initialize(mapContext, "AssignedUnits");
        _units.Layer?.ConfigureUnitLayer();

        _cadService.CurrentUnitChanged += OnCurrentUnitChanged;

        UpdateLayerVisibility();
        InitialiseListCollection();
        InitialiseTableCollection();
        RefreshCurrentUnit();
    }

    public override string AutomationId => "MonitorMyIncidentsTab";
    

    public override string Title => Resources.Cad_MonitorIncidentsTabTitle;

    public override string Icon => "IconIncident";

    /// <summary>
    /// Commands are created lazily on first access and then reused.
    /// </summary>
    public ICommand ShowDetailsCommand => _showDetailsCommand ??= CreateCommand<CadAssignedIncidentViewModel>( UserAction.ShowMonitoredCadIncidentDetails, OnShowDetails );
    public ICommand GoToMonitorCommand => _goToMonitorCommand ??= CreateCommand( UserAction.GoToMonitorTab, GoToMonitor );
    public ObservableCollection<CadAssignedIncidentViewModel> Incidents => _incidents;
    public ObservableCollection<CadUnitViewModel> Units => _units;
    public ICollectionView TableCollectionView => _tableCollectionView;
    public ICollectionView ListCollectionView => _listCollectionView;

    public CadIncidentViewModel? SelectedItem
    {
        get => _selectedItem;
        set
        {
            // SetProperty returns true only when the value changed, so re-assigning the same
            // incident does not pan the map again.
            if (SetProperty( ref _selectedItem, value ))
                OnSelectedItemChanged();
        }
    }
    private void OnSelectedItemChanged()
    {
        SelectedItem?.SelectAndPan();
    }

    /// <summary>
    /// Keeps SelectedItem in step with the map selection: exactly one incident and no units selects
    /// that incident, while any other mix (for example two incidents, or one incident plus one
    /// unit) clears it. The field is set directly, bypassing the setter, so no SelectAndPan is
    /// triggered by a selection that came from the map.
    /// </summary>
    IReadOnlyCollection<ICadMonitorMapItem> ICadMapItemCollection<ICadMonitorMapItem>.GetSelectedItems()
    {
        var incidents = _incidents.SelectedItems;
        var units = _units.SelectedItems;

        if (units.Count == 0 && incidents.Count == 1)
        {
            var item = incidents.FirstOrDefault();
            SetProperty( ref _selectedItem, item );
        }
        else
            SetProperty( ref _selectedItem, null );

        return incidents.CombineSelection<ICadMonitorMapItem>( units );
    }

    private void OnAssignedIncidentsUpdated(object? sender, EventArgs eventArgs)
    {
        // The event may be raised off the UI thread, so the refresh is queued on the dispatcher.
        _context.DispatchService.InvokeAsync( RefreshIncidents );
    }

    private void OnCurrentUnitChanged(object? sender, EntityChangeArgs<ICadUnit?> args)
    {
        _context.DispatchService.InvokeAsync( RefreshCurrentUnit );
    }

    private void RefreshCurrentUnit()
    {
        var currentUnit = _cadService.CurrentUnit;
        // Switching to the same unit does nothing; a change, including to or from null, tears down
        // the old subscriptions and rebuilds them.
        if (!Equals( _unit, currentUnit ))
        {
            DestroyCurrentUnit();
            InitCurrentUnit( currentUnit );
        }
    }

    private void DestroyCurrentUnit()
    {
        // Unsubscribes before the reference is dropped so that updates from the previous unit
        // cannot refresh this tab.
        if (_assignedIncidents != null)
        {
            _assignedIncidents.AssignmentsUpdated -= OnAssignedIncidentsUpdated;
        }

        _unit = null;
        _assignedIncidents = null;
        _assignedIncidentId = null;

        _incidents.ClearAndDestroyItems();
        _units.StopObserving();
    }

    private void InitCurrentUnit( ICadUnit? currentUnit )
    {
        // A null unit leaves the tab empty after DestroyCurrentUnit.
        if (currentUnit != null)
        {
            _unit = currentUnit;
            _assignedIncidents = currentUnit.AssignedIncidents;

            if (_assignedIncidents != null)
            {
                _assignedIncidents.AssignmentsUpdated += OnAssignedIncidentsUpdated;
            }

            RefreshIncidents();
        }
    }

    /// <summary>
    /// Reconciles rather than rebuilds. For example, if the tab holds A and B and the unit now has
    /// B and C, then A is removed and destroyed, B is updated in place and C is added. Entries
    /// without an Incident are skipped, and IncidentId values must be unique for ToDictionary.
    /// </summary>
    private void RefreshIncidents()
    {
        if (_assignedIncidents != null)
        {
            // Remove incidents that are no longer present.
            var allIncidents = _assignedIncidents.AllIncidents
                .Where( x => x.Incident != null )
                .ToDictionary( x => x.IncidentId );

            var keysOfItemsToRemove = _incidents.Keys
                .Where( key => !allIncidents.ContainsKey( key ) );

            foreach (var key in keysOfItemsToRemove)
            {
                RemoveIncident( key );
            }

            // Update and add incidents as applicable.
            foreach (var keyValuePair in allIncidents)
            {
                if (_incidents.TryGetValue( keyValuePair.Key, out var item ))
                {
                    item.Update( keyValuePair.Value );
                }
                else
                {
                    AddIncident( keyValuePair.Value );
                }
            }

            // Points the units layer at whichever incident is now active, after the add and remove
            // steps so that the lookup can find a newly added incident.
            UpdateAssignedIncident( _assignedIncidents.AssignedIncident?.IncidentId );
        }

        // Runs even without assignments, so cleared collections are re-filtered and re-sorted too.
        _listCollectionView.Refresh();
        _tableCollectionView.Refresh();
    }

    private void AddIncident( ICadUnitAssignedIncident incident )
    {
        // The graphic is created empty and handed to the new view model together with the
        // assignment.
        var mapGraphic = _incidents.Layer.AddGraphic( null, null, null );
        var cadIncident = _context.ParameterizedViewModelFactory.CreateViewModel<CadAssignedIncidentViewModel, IMapContext, IMapGraphic, ICadUnitAssignedIncident, INavigationContext>( MapContext, mapGraphic, incident, NavigationContext );

        _incidents.Add( cadIncident );
    }

    private void RemoveIncident( string id )
    {
        if (_incidents.Remove( id, out var incident ))
        {
            DestroyIncident( incident );

            // When the active incident disappears, its units stop being shown as well.
            if (Equals( _assignedIncidentId, id ))
            {
                _assignedIncidentId = null;
                _units.StopObserving();
            }
        }
    }

    private void UpdateAssignedIncident( string? id )
    {
        _assignedIncidentId = id;

        // An id that has no matching view model, for example because its Incident was null and it
        // was skipped, is treated like no active incident.
        if (id != null && _incidents.TryGetValue( id, out var incident ))
        {
            _units.Observe( incident.AssignedUnits.ObservableItems, null );
        }
        else
        {
            _units.StopObserving();
        }
    }

    private void DestroyIncident( CadAssignedIncidentViewModel cadIncident )
    {
        cadIncident.Destroy();
    }

    private void InitialiseListCollection()
    {
        // The list is ordered by Relationship and then by DispatchOrder; live sorting re-sorts
        // items when those properties change.
        _listCollectionView = _context.CollectionViewManager.GetDefaultView( _incidents );
        _listCollectionView.IsLiveSorting = true;
        _listCollectionView.SortDescriptions.Add( new SortDescription( nameof( CadIncidentViewModel.Relationship ), SortDirection.Ascending ) );
        _listCollectionView.SortDescriptions.Add( new SortDescription( nameof( CadAssignedIncidentViewModel.DispatchOrder ), SortDirection.Ascending ) );
        InitializeCollectionFilter( _listCollectionView );
    }

    private void InitialiseTableCollection()
    {
        // The table uses a separate view over the same items, sorted only by MyIncidentSortOrder.
        _tableCollectionView = _context.CollectionViewManager.GetListView( _incidents );
        _tableCollectionView.IsLiveSorting = true;
        _tableCollectionView.SortDescriptions.Add( new SortDescription( nameof( CadAssignedIncidentViewModel.MyIncidentSortOrder ), SortDirection.Ascending ) );
        InitializeCollectionFilter( _tableCollectionView );
    }

    private static void InitializeCollectionFilter( ICollectionView collectionView )
    {
        // IsPopulated is registered as a live-filtering property, so an incident appears once it
        // becomes populated without a manual Refresh.
        collectionView.LiveFilteringProperties.Add( nameof( CadIncidentViewModel.IsPopulated ) );
        collectionView.IsLiveFiltering = true;
        collectionView.Filter += o => FilterIncident( (CadIncidentViewModel) o );
    }

    private static bool FilterIncident(CadIncidentViewModel incident)
    {
        // The filter also writes the result to IsVisible, so each evaluation keeps the incident's
        // visibility flag in step with the views.
        var result = incident.IsPopulated;
        incident.IsVisible = result;
        return result;
    }

    protected override void OnIsSelectedChanged()
    {
        base.OnIsSelectedChanged();

        UpdateLayerVisibility();
    }

    private void UpdateLayerVisibility()
    {
        // Both layers are shown only while this tab is the selected one.
        _incidents.UpdateDesiredVisibility( IsSelected );
        _units.UpdateDesiredVisibility( IsSelected );
    }

    private void OnShowDetails(CadAssignedIncidentViewModel incident)
    {
        incident.NavigateExpandedView( CadIncidentNavigationActions.ShowSummary );
    }

    private void GoToMonitor()
    {
        _context.Messenger.Publish( OpenMonitorTabMessage.Create<MonitorTabViewModel>() );
    }

    public override void Destroy()
    {
        // Unsubscribing from the unit change comes before the views are destroyed, so a queued
        // refresh cannot reach them. DestroyCurrentUnit destroys each incident view model before
        // the collections themselves are destroyed.
        base.Destroy();

        _cadService.CurrentUnitChanged -= OnCurrentUnitChanged;
        _listCollectionView?.Destroy();
        _tableCollectionView?.Destroy();
        DestroyCurrentUnit();
        _incidents?.Destroy();
        _units?.Destroy();
    }
}
