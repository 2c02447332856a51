/*
 * Keeps one unit view model per call sign for the incident's assigned units and exposes three
 * sorted views over that single collection. The default view is grouped by whether the unit is
 * still on this incident. One view holds current units and supplies Count. Another holds current
 * non-primary units and feeds StatusCounts. Assignment change events from the incident are
 * marshalled to the UI thread, where units are removed, then added, and then the primary unit is
 * recomputed. Destroy unsubscribes and tears down the items, the counts and the views, in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.Units
{
    public class CadIncidentAssignedUnitsViewModel : CadIncidentItemsBaseChild<CadIncidentAssignedUnitViewModel>
    {
        private readonly ICadService _cadService;
        private readonly ICadIdentityService _cadIdentityService;
        private readonly KeyedObservableCollection<CadIncidentAssignedUnitViewModel> _allUnits;
        private ICollectionView _unitCollection;

        private ICollectionView _currentlyAssignedCollection;
        private ICollectionView _otherUnitCollection;
        private bool _subscribedToUnit;
        private CadMonitorSearchFilter _filter;
        private CadIncidentAssignedUnitViewModel _primaryUnit;

        public CadIncidentAssignedUnitsViewModel(ILogger<CadIncidentAssignedUnitsViewModel> logger, IUiContext context, ICadService cadService, ICadIdentityService cadIdentityService) 
            : base(logger, context, Resources.Cad_UnitPlural)
        {
            // Units are keyed by call sign, so TryCreateViewModel, RemoveViewModel and
            // SelectItemById all look them up by call sign.
            _allUnits = new KeyedObservableCollection<CadIncidentAssignedUnitViewModel>(x => x.CallSign);
            _cadService = cadService;
            _cadIdentityService = cadIdentityService;
            InitializeUnitCollection();
            InitializeCurrentlyAssignedUnitCollection();
            InitializeOtherUnitCollection();
            // StatusCounts is built last because it reads _otherUnitCollection, which only exists
            // after InitializeOtherUnitCollection has run.
            StatusCounts = new GroupedUnitStatuses(context, _otherUnitCollection);
        }

        public void InitialiseFilter(CadMonitorSearchFilter filter = null)
        {
            // The filter is stored so units created later get it in TryCreateViewModel, and it is
            // also pushed to every existing unit.
            _filter = filter;
            ObservableItems?.ForEach(x =>
            {
                x.InitialiseFilter(filter);
            });
        }

        public override string Icon => "IconPtt";

        public override string NoContentText => Resources.Cad_UnitsNone;

        public override bool HasCount => true;

        /// <summary>
        /// Only units still current on this incident are counted, so a unit reassigned elsewhere
        /// stays in the list but drops out of Count.
        /// </summary>
        public override int Count => _currentlyAssignedCollection.Count;

        public bool HasOtherUnits => OtherUnits.Count > 0;

        public override ObservableCollection<CadIncidentAssignedUnitViewModel> ObservableItems => _allUnits;

        public ICollectionView CurrentlyAssignedUnits => _currentlyAssignedCollection;

        public ICollectionView OtherUnits => _otherUnitCollection;

        public CadIncidentAssignedUnitViewModel PrimaryUnit
        {
            get => _primaryUnit;
            private set => SetProperty(ref _primaryUnit, value);
        }

        public GroupedUnitStatuses StatusCounts { get; }

        protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            base.OnCadIncidentInitialized(cadIncident);
            // The handler is attached before the existing units are read, so later changes are
            // picked up by AssignmentsOnAssignmentsChanged.
            cadIncident.AssignedUnits.AssignmentsChanged += AssignmentsOnAssignmentsChanged;
            cadIncident.AssignedUnits.AssignedUnits.ForEach(TryCreateViewModel);
            UpdatePrimaryUnit();
        }

        protected override void UpdateState()
        {
            // Loading takes precedence, so the Empty and Populated states are reported only once
            // loading has finished.
            if (IsLoading)
                State = ChildState.Loading;
            else if (_allUnits.Count == 0)
                State = ChildState.Empty;
            else if (_allUnits.Count > 0)
                State = ChildState.Populated;
        }

        private void InitializeOtherUnitCollection()
        {
            _otherUnitCollection = Context.CollectionViewManager.GetListView(ObservableItems);
            // Both properties that the filter below reads are registered for live filtering, so
            // the view is set up to react when a unit's IsIncidentCurrent or IsPrimary changes.
            _otherUnitCollection.LiveFilteringProperties.Add("IsIncidentCurrent");
            _otherUnitCollection.LiveFilteringProperties.Add("IsPrimary");
            _otherUnitCollection.IsLiveSorting = true;
            _otherUnitCollection.IsLiveFiltering = true;
            // Holds current units other than the primary, for example a current unit with
            // IsPrimary true is excluded and is shown through PrimaryUnit instead.
            _otherUnitCollection.Filter += o => ((CadIncidentAssignedUnitViewModel)o).IsIncidentCurrent && !((CadIncidentAssignedUnitViewModel)o).IsPrimary;
            _otherUnitCollection.SortDescriptions.Add(new SortDescription("IsPrimary", SortDirection.Descending));
            _otherUnitCollection.SortDescriptions.Add(new SortDescription("StatusCategoryCode", SortDirection.Descending));
            _otherUnitCollection.SortDescriptions.Add(new SortDescription("CallSign", SortDirection.Ascending));
        }

        private void InitializeCurrentlyAssignedUnitCollection()
        {
            _currentlyAssignedCollection = Context.CollectionViewManager.GetListView(ObservableItems);
            _currentlyAssignedCollection.LiveFilteringProperties.Add("IsIncidentCurrent");
            _currentlyAssignedCollection.IsLiveSorting = true;
            _currentlyAssignedCollection.IsLiveFiltering = true;
            _currentlyAssignedCollection.Filter += o => ((CadIncidentAssignedUnitViewModel)o).IsIncidentCurrent;
            _currentlyAssignedCollection.SortDescriptions.Add(new SortDescription("IsPrimary", SortDirection.Descending));
            _currentlyAssignedCollection.SortDescriptions.Add(new SortDescription("StatusCategoryCode", SortDirection.Descending));
            _currentlyAssignedCollection.SortDescriptions.Add(new SortDescription("CallSign", SortDirection.Ascending));
            // Every membership change in this view re-announces Count and Title, because Count is
            // read from this view.
            _currentlyAssignedCollection.CollectionChanged += OnCurrentlyAssignedCollectionChanged;
        }

        private void InitializeUnitCollection()
        {
            // The default view orders current units first, then primary, then status category
            // descending, then call sign. SelectDefault and SelectItem pick from this ordering.
            _unitCollection = Context.CollectionViewManager.GetDefaultView(ObservableItems);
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
            RaisePropertyChanged("Count");
            RaisePropertyChanged("Title");
        }

        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();
            // _incident and its AssignedUnits may be null here, so the handler is detached only
            // when there is something to detach it from.
            if (_incident?.AssignedUnits != null)
                _incident.AssignedUnits.AssignmentsChanged -= AssignmentsOnAssignmentsChanged;
            // Each unit is destroyed before the collection is cleared, which releases its own
            // ContentChanged subscription.
            DestroyItems();
        }

        private void DestroyItems()
        {
            _allUnits.ForEach(DestroyUnit);
            _allUnits.Clear();
        }

        private void AssignmentsOnAssignmentsChanged(object sender, CadAssignmentChangeEventArgs e)
        {
            DispatchOnUi(() =>
            {
                // Removals run before additions, so a call sign both removed and added ends up as
                // a fresh view model. Changed units go through TryCreateViewModel, which does
                // nothing for call signs already present, since those units refresh themselves
                // from their own ContentChanged.
                e.RemovedUnits.ForEach(unit => RemoveViewModel(unit.Value));
                e.AddedUnits.ForEach(unit => TryCreateViewModel(unit.Value));
                e.ChangedUnits.ForEach(unit => TryCreateViewModel(unit.Value));
                UpdatePrimaryUnit();
            });
        }

        private void TryCreateViewModel(ICadIncidentAssignedUnit assignedUnit)
        {
            if (!_allUnits.Contains(assignedUnit.CallSign))
            {
                var allUnitVm = new CadIncidentAssignedUnitViewModel(assignedUnit, _incident, Context, _cadIdentityService);
                _allUnits.Add(allUnitVm);
                allUnitVm.InitialiseFilter(_filter);
            }
        }

        private void RemoveViewModel(ICadIncidentAssignedUnit assignedUnit)
        {
            // Remove returns the removed view model, or null when the call sign was not present,
            // and only a real removal is destroyed.
            var unitVm = _allUnits.Remove(assignedUnit.CallSign);
            if (unitVm != null)
                DestroyUnit(unitVm);
            // If the removed unit was the primary unit, PrimaryUnit is cleared so it no longer
            // points at a destroyed view model.
            if (Equals(unitVm, PrimaryUnit))
                PrimaryUnit = null;
        }

        private void UpdatePrimaryUnit()
        {
            var assignedPrimaryUnit = _incident?.AssignedUnits?.PrimaryUnit;
            // A primary unit is exposed only if it has a view model under its call sign and is
            // still current on this incident, and otherwise PrimaryUnit becomes null.
            if (assignedPrimaryUnit is not null &&
                _allUnits.TryGetValue(assignedPrimaryUnit.CallSign, out var primaryUnitVm) &&
                primaryUnitVm.IsIncidentCurrent)
            {
                PrimaryUnit = primaryUnitVm;
            }
            else
            {
                PrimaryUnit = null;
            }
        }

        protected override void OnSelectedItemChanged(CadIncidentAssignedUnitViewModel oldItem, CadIncidentAssignedUnitViewModel newItem)
        {
            base.OnSelectedItemChanged(oldItem, newItem);
            if (newItem is not null)
            {
                // The flag is set once any non-null unit view model has been selected, so Destroy
                // calls Unsubscribe<ICadUnit> for this subscriber.
                newItem.Unit?.Subscribe(this);
                _subscribedToUnit = true;
            }
        }

        public override void SelectDefault() => SelectedItem = _unitCollection.OfType<CadIncidentAssignedUnitViewModel>().FirstOrDefault();

        /// <summary>
        /// Unlike SelectItemById, this matches Unit.UnitId rather than the call sign and searches
        /// in the sorted default view.
        /// </summary>
        public void SelectItem(string unitId) => SelectedItem = _unitCollection.OfType<CadIncidentAssignedUnitViewModel>().FirstOrDefault(x => Equals(x.Unit?.UnitId, unitId));

        protected override void UpdateIsLoading(ICadIncident cadIncident) => IsLoading = false;

        /// <summary>
        /// The id is used as a call-sign key. If it is not found, selection falls back to the first
        /// unit in insertion order, not the sorted order.
        /// </summary>
        public override void SelectItemById(string id) => SelectedItem = _allUnits.Contains(id) ? _allUnits[id] : _allUnits.FirstOrDefault();

        private void DestroyUnit(CadIncidentAssignedUnitViewModel assignedUnitVm) => assignedUnitVm.Destroy();

        public override void Destroy()
        {
            base.Destroy();
            if (_subscribedToUnit)
                _cadService.Unsubscribe<ICadUnit>(this);
            // The handler is detached before DestroyItems clears the collection, so the clear
            // cannot reach OnCurrentlyAssignedCollectionChanged.
            if (_currentlyAssignedCollection is not null)
                _currentlyAssignedCollection.CollectionChanged -= OnCurrentlyAssignedCollectionChanged;
            DestroyItems();
            // StatusCounts is destroyed before the views, including _otherUnitCollection, which it
            // was built on.
            StatusCounts.Destroy();
            _currentlyAssignedCollection?.Destroy();
            _otherUnitCollection?.Destroy();
            _unitCollection?.Destroy();
        }
    }
}
