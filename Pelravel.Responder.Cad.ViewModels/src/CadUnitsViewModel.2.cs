/*
 * Lists CAD units as a monitor tab and as graphics on a book-on-aware map layer. Initialize
 * creates the layer, subscribes to the service's unit change stream on the dispatcher scheduler,
 * and builds a sorted, live-filtered collection view over the layer. A monitor filter can be
 * attached later through InitialiseFilter, and the number of units passing the view is pushed back
 * to it. Selecting a unit's graphic selects this tab and informs Selector. Destroy releases the
 * filter, the view, the stream and every unit view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reactive.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Unit;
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

public class CadUnitsViewModel : BaseMonitorTabViewModel, IContainBookOnState
{
    private readonly ILogger<CadUnitsViewModel> _logger;
    private readonly IUiContext _context;
    private readonly ICadService _cadService;
    /// <summary>
    /// The layer is both the unit collection and the map layer; units are looked up and removed by
    /// UnitId.
    /// </summary>
    private readonly CadBookOnAwareMapGraphicsLayer<CadUnitViewModel> _units;
    private IDisposable _unitChangeSubscription;
    private CadMonitorFilterViewModel _filter;
    /// <summary>
    /// This stays null until Initialize runs InitialiseUnitCollection.
    /// </summary>
    private ICollectionView _collectionView;

    public CadUnitsViewModel(ILogger<CadUnitsViewModel> logger, IUiContext uiContext, ICadService cadService,
        ICadBookOnStateViewModel bookOnState)
    {
        _logger = logger;
        _context = uiContext;
        _cadService = cadService;
        BookOnState = bookOnState;

        Selector = new CadMonitorSelector();
        _units = new CadBookOnAwareMapGraphicsLayer<CadUnitViewModel>(bookOnState);
    }

    public override string Title => Resources.Cad_UnitPlural;

    public override string Icon => null;

    public ICadBookOnStateViewModel BookOnState { get; }

    public CadBookOnAwareMapGraphicsLayer<CadUnitViewModel> Units => _units;

    public CadMonitorSelector Selector { get; }

    public CadMonitorFilterViewModel Filter => _filter;

    public override void Initialize(Core.Mapping.ViewModels.MapContext.IMapContext mapContext)
    {
        base.Initialize(mapContext);

        _units.Initialize(mapContext, Resources.Cad_UnitLayer);

        // ObserveOn delivers each change set on the dispatcher scheduler, so the layer and the
        // collection view change there.
        _unitChangeSubscription = _cadService.ConnectToUnitChanges()
            .ObserveOn(_context.DispatchService.Scheduler)
            .Subscribe(OnUnitsChanged);

        InitialiseUnitCollection();
    }

    public void InitialiseFilter(CadMonitorFilterViewModel filter)
    {
        // Filter has no setter, so the RaisePropertyChanged call below is what tells bindings that
        // a filter is now present.
        _filter = filter;
        _filter.FilterChanged += FilterOnFilterChanged;

        UpdateFilterCount();
        RaisePropertyChanged(nameof(Filter));
    }

    private void InitialiseUnitCollection()
    {
        _collectionView = _context.CollectionViewManager.GetDefaultView(_units);
        // Live sorting keeps the order correct when a unit's sort properties change, not only when
        // units are added.
        _collectionView.IsLiveSorting = true;

        // Units with an incident come first, then higher status category codes, then call signs
        // from A to Z. For example, "Z9" with an incident sorts above "A1" without one.
        _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.HasIncident),
            SortDirection.Descending));
        _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.StatusCategoryCode),
            SortDirection.Descending));
        _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.CallSign),
            SortDirection.Ascending));

        // Changes to these three properties make the view re-run the filter for that unit.
        _collectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsVisibleForCurrentUnit));
        _collectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsAssignedWithCurrent));
        _collectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.HasAssignments));
        _collectionView.IsLiveFiltering = true;
        // The cast assumes every item in the layer is a CadUnitViewModel.
        _collectionView.Filter += o => FilterUnit((CadUnitViewModel)o);
        _collectionView.CollectionChanged += CollectionViewOnCollectionChanged;

        UpdateFilterCount();
    }

    protected override void OnIsSelectedChanged()
    {
        // Bringing the layer to the front when the tab is selected puts this tab's units above
        // other layers.
        if (IsSelected)
            _units.Layer.RequestBringToFront();
    }

    private void FilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
    {
        // Filter changes that do not affect units leave the view as it is.
        if (e.AffectsUnits) RefreshFilter();
    }

    private void RefreshFilter()
    {
        _collectionView?.Refresh();
        UpdateFilterCount();
    }

    private bool FilterUnit(CadUnitViewModel unit)
    {
        // With no filter attached, every unit that is visible for the current unit passes.
        var result = unit.IsVisibleForCurrentUnit && (_filter == null || _filter.ShowUnit(unit.Model));
        // As a side effect, the unit's IsVisible follows the result of the view filter.
        unit.IsVisible = result;

        return result;
    }

    private void OnUnitsChanged(IChangeSet<ICadUnit, string> changeSet)
    {
        // Only Add and Remove are handled; updates and other reasons in the change set are
        // ignored.
        foreach (var change in changeSet)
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

    private void AddUnit(ICadUnit unit)
    {
        // A duplicate add for a UnitId already present is ignored.
        if (!_units.ContainsKey(unit.UnitId))
        {
            // The graphic is created first because the unit view model takes it at construction.
            var graphic = _units.Layer.AddGraphic(unit.CallSign, unit.Icon.ToMapIconDefinition(), unit.Location);
            var vm = _context.ParameterizedViewModelFactory
                .CreateViewModel<CadUnitViewModel, IMapContext, IMapGraphic, ICadUnit>(MapContext, graphic, unit);
            ((Collection<CadUnitViewModel>)_units).Add(vm);
            // This handler is detached in DestroyUnit.
            vm.Graphic.SelectedChanged += UnitOnSelectedChanged;
            vm.InitialiseFilter(null);
        }
    }

    private void RemoveUnit(ICadUnit unit)
    {
        // An unknown UnitId is a no-op; only a view model that was actually removed is destroyed.
        if (_units.Remove(unit.UnitId, out var vm))
            DestroyUnit(vm);
    }

    private void UnitOnSelectedChanged(object sender, EventArgs args)
    {
        // Senders that are not ICadMonitorItem are ignored. Selecting a unit selects this tab, and
        // Selector is told about both selections and deselections.
        if (sender is ICadMonitorItem monitorItem)
        {
            if (monitorItem.IsSelected) IsSelected = true;
            Selector.OnItemSelectionChange(monitorItem);
        }
    }

    private void CollectionViewOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // refresh the counts any time the collection view of units changes
        UpdateFilterCount();
    }

    private void UpdateFilterCount()
    {
        // The count is that of the filtered view, not the whole layer. It becomes null while the
        // view does not exist.
        if (_filter != null) _filter.UnitCount = _collectionView?.Count;
    }

    private void DestroyUnit(CadUnitViewModel vm)
    {
        // The handler is detached before Destroy so the destroyed unit cannot call back into this
        // tab.
        vm.Graphic.SelectedChanged -= UnitOnSelectedChanged;
        vm.Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();

        if (_filter != null)
            _filter.FilterChanged -= FilterOnFilterChanged;
        _collectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
        _collectionView?.Destroy();

        // Disposing the stream first stops new units arriving while the existing ones are
        // destroyed below.
        _unitChangeSubscription?.Dispose();
        _units.ForEach(DestroyUnit);
        _units.Destroy();
    }
}
