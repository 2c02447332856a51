/*
 * Keeps one view model per unit assigned to an incident, keyed by call sign, and exposes three
 * live views over that one collection: all units grouped by whether they are current, current
 * units only, and current units other than the primary. Assignment changes are marshalled to the
 * UI, where removals run first, then additions and updates, and then the primary unit is
 * recomputed. A unit view model's IsPrimaryUpdated also triggers that recompute. Two status
 * tallies are built over the current view and over the non-primary view. Destroy unsubscribes,
 * destroys every unit view model, both tallies and all views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;

public class CadIncidentAssignedUnitsViewModel : CadIncidentItemsBaseChild<CadIncidentAssignedUnitViewModel>
{
    private readonly ICadService _cadService;
    private readonly ICadIdentityService _cadIdentityService;

    private ICollectionView _unitCollection;
    private ICollectionView _currentlyAssignedCollection;
    private ICollectionView _otherUnitCollection;
    private bool _subscribedToUnit;
    private CadMonitorSearchFilter _filter;
    private CadIncidentAssignedUnitViewModel _primaryUnit;
    private readonly KeyedObservableCollection<CadIncidentAssignedUnitViewModel> _allUnits;

    public CadIncidentAssignedUnitsViewModel(
        ILogger<CadIncidentAssignedUnitsViewModel> logger,
        IUiContext context,
        ICadService cadService,
        ICadIdentityService cadIdentityService) 
        : base(logger, context, Properties.Resources.Cad_UnitPlural)
    {
        // Call sign is the key for every lookup, add and remove below, so two assignments with the
        // same call sign share one view model.
        _allUnits = new KeyedObservableCollection<CadIncidentAssignedUnitViewModel>(x => x.CallSign);
        _cadService = cadService;
        _cadIdentityService = cadIdentityService;
        
        // Order matters: ObservableItems returns _allUnits, so it must exist first, and both
        // tallies take views that must already be built.
        InitializeUnitCollection();
        InitializeCurrentlyAssignedUnitCollection();
        InitializeOtherUnitCollection();
        StatusCounts = new GroupedUnitStatuses(context, _otherUnitCollection);
        StatusCountsIncludingPrimary = new GroupedUnitStatuses(context, _currentlyAssignedCollection);
    }
    
    /// <summary>
    /// Stays hidden until permissions are known.
    /// </summary>
    public override bool IsVisible => Permissions?.CanShowFullDetails ?? false;

    public void InitialiseFilter(CadMonitorSearchFilter filter = null)
    {
        // The filter is stored so units created later in CreateOrUpdateViewModel get the same
        // filter as the ones updated here.
        _filter = filter;
        ObservableItems?.ForEach(x => x.InitialiseFilter(filter));
    }

    public override string Icon => "IconPtt";
    
    public override string NoContentText => Properties.Resources.Cad_UnitsNone;
    
    public override bool HasCount => true;

    /// <summary>
    /// Counts only current units, so units that are no longer current don't add to the badge.
    /// </summary>
    public override int Count => _currentlyAssignedCollection.Count;

    public bool HasOtherUnits => OtherUnits.Count > 0;
    
    public override ObservableCollection<CadIncidentAssignedUnitViewModel> ObservableItems => _allUnits;
    
    public ICollectionView CurrentlyAssignedUnits => _currentlyAssignedCollection;
    
    public ICollectionView OtherUnits => _otherUnitCollection;
    
    /// <summary>
    /// An empty list is forced to the list-only display, and null leaves the display type unforced.
    /// </summary>
    public override DisplayType? ForcedDisplayType => State == ChildState.Empty ? DisplayType.Master : null;
    
    public CadIncidentAssignedUnitViewModel PrimaryUnit
    {
        get => _primaryUnit;
        private set => SetProperty(ref _primaryUnit, value);
    }
    
    /// <summary>
    /// Sorts by the primary unit's call sign when there is one, otherwise by the first status of
    /// the non-primary tally.
    /// </summary>
    public string TableSortProperty => PrimaryUnit == null ? StatusCounts.FirstStatus : PrimaryUnit.CallSign;

    public GroupedUnitStatuses StatusCounts { get; }
    
    public GroupedUnitStatuses StatusCountsIncludingPrimary { get; }
    
    protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
    {
        base.OnCadIncidentInitialized(cadIncident);

        // Subscribes before seeding from the current assignments, then picks the primary once the
        // view models exist.
        cadIncident.AssignedUnits.AssignmentsChanged += AssignmentsOnAssignmentsChanged;
        cadIncident.AssignedUnits.AssignedUnits.ForEach(CreateOrUpdateViewModel);
        UpdatePrimaryUnit();
    }

    protected override void UpdateState()
    {
        if (IsLoading)
        {
            State = ChildState.Loading;
        }
        else if (_allUnits.Count == 0)
        {
            State = ChildState.Empty;
        }
        else if (_allUnits.Count > 0)
        {
            State = ChildState.Populated;
        }
        
        // ForcedDisplayType depends on State, so it is re-raised after every state update.
        RaisePropertyChanged(nameof(ForcedDisplayType));
    }

    private void InitializeOtherUnitCollection()
    {
        _otherUnitCollection = Context.CollectionViewManager.GetListView(ObservableItems);
        // Live filtering on both flags makes a unit leave this view as soon as it becomes primary
        // or stops being current.
        _otherUnitCollection.LiveFilteringProperties.Add(nameof(CadIncidentAssignedUnitViewModel.IsIncidentCurrent));
        _otherUnitCollection.LiveFilteringProperties.Add(nameof(CadIncidentAssignedUnitViewModel.IsPrimary));
        _otherUnitCollection.IsLiveSorting = true;
        _otherUnitCollection.IsLiveFiltering = true;
        // Keeps current units that aren't primary.
        _otherUnitCollection.Filter += o => ((CadIncidentAssignedUnitViewModel)o).IsIncidentCurrent && !((CadIncidentAssignedUnitViewModel)o).IsPrimary;
        _otherUnitCollection.SortDescriptions.Add(new SortDescription("IsPrimary", SortDirection.Descending));
        _otherUnitCollection.SortDescriptions.Add(new SortDescription("StatusCategoryCode", SortDirection.Descending));
        _otherUnitCollection.SortDescriptions.Add(new SortDescription("CallSign", SortDirection.Ascending));
    }
    
    private void InitializeCurrentlyAssignedUnitCollection()
    {
        _currentlyAssignedCollection = Context.CollectionViewManager.GetListView(ObservableItems);
        _currentlyAssignedCollection.LiveFilteringProperties.Add(nameof(CadIncidentAssignedUnitViewModel.IsIncidentCurrent));
        _currentlyAssignedCollection.IsLiveSorting = true;
        _currentlyAssignedCollection.IsLiveFiltering = true;
        // Current units only, the primary included, sorted primary first, then by higher
        // StatusCategoryCode, then call sign A–Z. For example, A is primary, B has status 3 and C
        // has status 5, so the order is A, C, B.
        _currentlyAssignedCollection.Filter += o => ((CadIncidentAssignedUnitViewModel)o).IsIncidentCurrent;
        _currentlyAssignedCollection.SortDescriptions.Add(new SortDescription("IsPrimary", SortDirection.Descending));
        _currentlyAssignedCollection.SortDescriptions.Add(new SortDescription("StatusCategoryCode", SortDirection.Descending));
        _currentlyAssignedCollection.SortDescriptions.Add(new SortDescription("CallSign", SortDirection.Ascending));
        // Count reads this view, so its changes drive the Count and Title notifications.
        _currentlyAssignedCollection.CollectionChanged += OnCurrentlyAssignedCollectionChanged;
    }
    
    private void InitializeUnitCollection()
    {
        // The default view holds every unit, current and not. It is grouped on IsIncidentCurrent
        // and sorted descending on it, so the current group comes first.
        _unitCollection = Context.CollectionViewManager.GetDefaultView(ObservableItems);
        _unitCollection.LiveSortingProperties.Add(nameof(CadIncidentAssignedUnitViewModel.IsIncidentCurrent));
        _unitCollection.LiveSortingProperties.Add(nameof(CadIncidentAssignedUnitViewModel.IsPrimary));
        _unitCollection.LiveSortingProperties.Add(nameof(CadIncidentAssignedUnitViewModel.StatusCategoryCode));
        _unitCollection.LiveGroupingProperties.Add(nameof(CadIncidentAssignedUnitViewModel.IsIncidentCurrent));
        _unitCollection.IsLiveSorting = true;
        _unitCollection.IsLiveGrouping = true;
        _unitCollection.SortDescriptions.Add(new SortDescription("IsIncidentCurrent", SortDirection.Descending));
        _unitCollection.SortDescriptions.Add(new SortDescription("IsPrimary", SortDirection.Descending));
        _unitCollection.SortDescriptions.Add(new SortDescription("StatusCategoryCode", SortDirection.Descending));
        _unitCollection.SortDescriptions.Add(new SortDescription("CallSign", SortDirection.Ascending));
        _unitCollection.GroupDescriptions.Add(new PropertyGroupDescription("IsIncidentCurrent"));
    }

    private void OnCurrentlyAssignedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(Count));
        RaisePropertyChanged(nameof(Title));
    }

    protected override void OnCadIncidentDestroyed()
    {
        base.OnCadIncidentDestroyed();
        
        // The guard covers teardown before the incident or its assignments were set.
        if (_incident?.AssignedUnits != null)
        {
            _incident.AssignedUnits.AssignmentsChanged -= AssignmentsOnAssignmentsChanged;
        }
        
        DestroyItems();
    }

    private void DestroyItems()
    {
        // Handlers are removed as part of destroying, so cleared units can no longer trigger
        // UpdatePrimaryUnit.
        _allUnits.ForEach(DestroyUnit);
        _allUnits.Clear();
    }

    private void AssignmentsOnAssignmentsChanged(object sender, CadAssignmentChangeEventArgs e)
    {
        DispatchOnUi(() =>
        {
            // Removals run first, so a call sign that is both removed and added in one event ends
            // up with a fresh view model rather than a destroyed one.
            e.RemovedUnits.ForEach(unit => RemoveViewModel(unit.Value));
            e.AddedUnits.ForEach(unit => CreateOrUpdateViewModel(unit.Value));
            e.ChangedUnits.ForEach(unit => CreateOrUpdateViewModel(unit.Value));
            UpdatePrimaryUnit();
        });
    }
    
    private void CreateOrUpdateViewModel(ICadIncidentAssignedUnit assignedUnit)
    {
        // A known call sign is refreshed in place, so the same instance stays in the views and
        // keeps any selection.
        if (_allUnits.TryGetValue(assignedUnit.CallSign, out var assignedUnitVm))
        {
            assignedUnitVm.Refresh();
        }
        else
        {
            var viewModel = new CadIncidentAssignedUnitViewModel(assignedUnit, _incident, Context, _cadIdentityService);
            _allUnits.Add(viewModel);
            // Hooked so that a change to this unit's primary flag recomputes PrimaryUnit.
            viewModel.IsPrimaryUpdated += AssignedUnitVmOnIsPrimaryUpdated;
            viewModel.InitialiseFilter(_filter);
        }
    }

    private void RemoveViewModel(ICadIncidentAssignedUnit assignedUnit)
    {
        // Remove returns the removed view model, or null when the call sign isn't present.
        var removed = _allUnits.Remove(assignedUnit.CallSign);
        
        if (removed != null)
        {
            DestroyUnit(removed);
        }
        
        // A removed primary is cleared here rather than left pointing at a destroyed view model.
        if (Equals(removed, PrimaryUnit))
        {
            PrimaryUnit = null;
        }
    }
    
    private void UpdatePrimaryUnit()
    {
        var primaryUnit = _incident?.AssignedUnits?.PrimaryUnit;
        // A unit is primary only if the incident names one, a view model exists for that call
        // sign, and it is still current. In every other case PrimaryUnit becomes null.
        if (primaryUnit != null
            && _allUnits.TryGetValue(primaryUnit.CallSign, out var primaryUnitViewModel)
            && primaryUnitViewModel.IsIncidentCurrent)
        {
            PrimaryUnit = primaryUnitViewModel;
        }
        else
        {
            PrimaryUnit = null;
        }
    }

    protected override void OnSelectedItemChanged(CadIncidentAssignedUnitViewModel oldItem, CadIncidentAssignedUnitViewModel newItem)
    {
        base.OnSelectedItemChanged(oldItem, newItem);
     
        if (newItem != null)
        {
            // Subscribes to the selected unit's updates. The flag tells Destroy to unsubscribe
            // later, and it is never reset by deselection.
            newItem.Unit?.Subscribe(this);
            _subscribedToUnit = true;
        }
    }
    
    public override void OnSelectDefault()
    {
        // Takes the first unit in the default view's order: the current group first, then the
        // primary.
        SelectedItem = _unitCollection.OfType<CadIncidentAssignedUnitViewModel>().FirstOrDefault();
    }
    
    public void SelectItem(string unitId)
    {
        // Matches on Unit.UnitId rather than the call-sign key, and gives null when nothing
        // matches.
        SelectedItem = _unitCollection.OfType<CadIncidentAssignedUnitViewModel>().FirstOrDefault(x => Equals(x.Unit?.UnitId, unitId));
    }

    protected override void UpdateIsLoading(ICadIncident cadIncident)
    {
        // Loading is always reported as finished, so UpdateState never returns Loading from this
        // class's own flag.
        IsLoading = false;
    }

    public override void SelectItemById(string id)
    {
        // The id is looked up as a call sign. An unknown id falls back to the first unit in
        // insertion order, not the sorted order OnSelectDefault uses.
        SelectedItem = _allUnits.Contains(id) ? _allUnits[id] : _allUnits.FirstOrDefault();
    }
    
    private void DestroyUnit(CadIncidentAssignedUnitViewModel assignedUnitVm)
    {
        // The handler is detached before the view model is destroyed, so it cannot call back into
        // this class.
        assignedUnitVm.IsPrimaryUpdated -= AssignedUnitVmOnIsPrimaryUpdated;
        assignedUnitVm.Destroy();
    }
    
    private void AssignedUnitVmOnIsPrimaryUpdated(object sender, EventArgs e)
    {
        UpdatePrimaryUnit();
    }
    
    protected override void OnPermissionsStateChanged()
    {
        base.OnPermissionsStateChanged();
        
        RaisePropertyChanged(nameof(IsVisible));
    }
    
    public override void Destroy()
    {
        base.Destroy();
        if (_subscribedToUnit)
        {
            // Unsubscribes from the service by unit type, which pairs with the Subscribe made on
            // selection.
            _cadService.Unsubscribe<ICadUnit>(this);
        }
        
        if (_currentlyAssignedCollection != null)
        {
            _currentlyAssignedCollection.CollectionChanged -= OnCurrentlyAssignedCollectionChanged;
        }

        // Unit view models are destroyed before the tallies and the views that observe them.
        DestroyItems();
        StatusCounts.Destroy();
        StatusCountsIncludingPrimary?.Destroy();
        _currentlyAssignedCollection?.Destroy();
        _otherUnitCollection?.Destroy();
        _unitCollection?.Destroy();
    }
}
