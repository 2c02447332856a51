/*
 * Mirrors the CAD service's stream of unit changes into a map graphics layer of unit view models,
 * and shows that layer through a live-sorted, live-filtered collection view for the monitor's
 * units tab. Initialize must run first: it sets up the layer, subscribes to unit changes on the
 * dispatcher's scheduler, and builds the view over the same layer. InitialiseFilter can then
 * attach a monitor filter, whose changes refresh the view. Each added unit gets a graphic and a
 * CadUnitViewModel keyed by unit id, and each removed unit is destroyed. The visible count is
 * pushed into the filter after every view change, and Destroy unhooks events, disposes the
 * subscription and destroys every unit and then the layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadUnitsViewModel : 
        BaseMonitorTabViewModel, 
        IContainBookOnState, 
        ICadMonitorItemCollection
    {
        private readonly ILogger<CadUnitsViewModel> _logger;
        private readonly IUiContext _context;
        private readonly ICadService _cadService;
        /// <summary>
        /// Keyed by unit id, this layer holds the unit view models and their graphics, and it is
        /// also the source of the collection view and of the selection.
        /// </summary>
        private readonly CadBookOnAwareMapGraphicsLayer<CadUnitViewModel> _units;
        /// <summary>
        /// Disposed in Destroy so that no further adds or removes reach a torn-down layer.
        /// </summary>
        private IDisposable? _unitChangeSubscription;
        private CadMonitorFilterViewModel? _filter;
        private ICollectionView? _collectionView;

        public CadUnitsViewModel(
            ILogger<CadUnitsViewModel> logger,
            IUiContext uiContext,
            ICadService cadService,
            ICadBookOnStateViewModel bookOnState)
        {
            _logger = logger;
            _context = uiContext;
            _cadService = cadService;
            BookOnState = bookOnState;
            _units = new CadBookOnAwareMapGraphicsLayer<CadUnitViewModel>(bookOnState);
        }

        public override string AutomationId => "MonitorUnits";
        public override string Title => Resources.Cad_UnitPlural;
        public override string? Icon => null;

        public ICadBookOnStateViewModel BookOnState { get; }

        public CadBookOnAwareMapGraphicsLayer<CadUnitViewModel> Units => _units;

        public CadMonitorFilterViewModel? Filter => _filter;

        public override void Initialize(Core.Mapping.ViewModels.MapContext.IMapContext mapContext)
        {
            base.Initialize(mapContext);
            // The layer must be initialised before the subscription starts, because AddUnit calls
            // _units.Layer.AddGraphic.
            _units.Initialize(mapContext, Resources.Cad_UnitLayer);
            _units.Layer?.ConfigureUnitLayer();

            // ObserveOn moves every change set onto the dispatcher's scheduler, so AddUnit and
            // RemoveUnit touch the layer and the view from that scheduler.
            _unitChangeSubscription = _cadService.ConnectToUnitChanges()
                .ObserveOn(_context.DispatchService.Scheduler)
                .Subscribe(OnUnitsChanged);

            InitialiseUnitCollection();
        }

        public void InitialiseFilter(CadMonitorFilterViewModel? filter)
        {
            _filter = filter;
            _filter.FilterChanged += FilterOnFilterChanged;

            // Pushes the current count into the newly attached filter at once, because the view
            // may already hold units.
            UpdateFilterCount();
            RaisePropertyChanged(nameof(Filter));
        }

        private void InitialiseUnitCollection()
        {
            _collectionView = _context.CollectionViewManager.GetDefaultView(_units);
            _collectionView.IsLiveSorting = true;
            // Sort order: units with an incident come first, then higher status category values,
            // then call signs A to Z. Two units with an incident and the same category, "A12" and
            // "B3", are listed as A12 then B3.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.HasIncident), SortDirection.Descending));
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.StatusCategoryCode), SortDirection.Descending));
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.CallSign), SortDirection.Ascending));

            // Live filtering re-runs the filter when one of these three item properties changes. A
            // change in the filter's own criteria is not tracked this way and needs RefreshFilter.
            _collectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsVisibleForCurrentUnit));
            _collectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsAssignedWithCurrent));
            _collectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.HasAssignments));
            _collectionView.IsLiveFiltering = true;
            // The cast relies on AddUnit being the only place items enter the layer.
            _collectionView.Filter += (o) => FilterUnit((CadUnitViewModel)o);

            // Recounting on every view change keeps the filter's unit count in step with adds,
            // removes and live-filter changes.
            _collectionView.CollectionChanged += CollectionViewOnCollectionChanged;
            UpdateFilterCount();
        }

        public IReadOnlyCollection<ICadMonitorItem> GetSelectedItems() => _units.SelectedItems;

        private void FilterOnFilterChanged(object? sender, CadMonitorFilterEventArgs e)
        {
            // Only filter changes flagged as affecting units cause a re-filter and recount.
            if (e.AffectsUnits)
            {
                RefreshFilter();
            }
        }

        private void RefreshFilter()
        {
            // Refresh re-runs FilterUnit for every item. The count is then updated explicitly.
            _collectionView?.Refresh();
            UpdateFilterCount();
        }

        private bool FilterUnit(CadUnitViewModel unit)
        {
            // A unit passes only if it is visible for the current unit and either no filter is
            // attached or ShowUnit accepts its model. With IsVisibleForCurrentUnit true and no
            // filter the result is true. With a filter whose ShowUnit returns false the result is
            // false.
            var isVisible = unit.IsVisibleForCurrentUnit && !(_filter is not null && !_filter.ShowUnit(unit.Model));
            // Writes the decision back onto the item, so its IsVisible matches what the view
            // shows.
            unit.IsVisible = isVisible;
            return isVisible;
        }
        
        private void OnUnitsChanged(IChangeSet<ICadUnit, string> changeSet)
        {
            foreach (var change in changeSet)
            {
                // Only Add and Remove are handled. Other reasons, such as updates, are ignored
                // here, because each unit view model follows its model's own ContentsChanged and
                // LocationUpdated events.
                switch (change.Reason)
                {
                    case ChangeReason.Add:
                        AddUnit(change.Current);
                        break;

                    case ChangeReason.Remove:
                        RemoveUnit(change.Current);
                        break;
                }
            }
        }

        private void AddUnit(ICadUnit unit)
        {
            // A second add for the same UnitId is ignored, so no duplicate graphic is created.
            if (!_units.ContainsKey(unit.UnitId))
            {
                var graphic = _units.Layer.AddGraphic(unit.CallSign, unit.Icon.ToMapIconDefinition(), unit.Location);
                // The factory passes the map context, the new graphic and the unit on to
                // CadUnitViewModel.Initialize.
                var unitViewModel = _context.ParameterizedViewModelFactory.CreateViewModel<CadUnitViewModel, ICadUnit>(MapContext, graphic, unit);
                _units.Add(unitViewModel);

                // Called without an argument, so the unit's own search filter stays null.
                unitViewModel.InitialiseFilter();
            }
        }

        private void RemoveUnit(ICadUnit unit)
        {
            // Unknown ids are ignored. Only an entry that was actually removed is destroyed.
            if (_units.Remove(unit.UnitId, out var removedVm))
            {
                DestroyUnit(removedVm);
            }
        }

        private void CollectionViewOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateFilterCount();
        }

        private void UpdateFilterCount()
        {
            if (_filter is not null)
            {
                // Counts the items that pass the filter, and stays null until the view has been
                // built.
                _filter.UnitCount = _collectionView?.Count;
            }
        }

        private void DestroyUnit(CadUnitViewModel vm)
        {
            vm.Destroy();
        }

        public override void Destroy()
        {
            base.Destroy();

            // Filter and view handlers are detached before the view is destroyed, so no late
            // events update the count.
            if (_filter is not null)
            {
                _filter.FilterChanged -= FilterOnFilterChanged;
            }

            _collectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
            _collectionView?.Destroy();

            _unitChangeSubscription?.Dispose();

            // Cleanup items
            _units.ForEach(DestroyUnit);
            // The layer is destroyed only after every unit in it has been destroyed.
            _units.Destroy();
        }
    }
}
