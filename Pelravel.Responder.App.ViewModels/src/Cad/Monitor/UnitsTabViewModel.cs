/*
 * Keeps a map layer of unit view models in step with the CAD service's stream of unit changes. It
 * presents that one layer through two live collection views: a list sorted by incident, status
 * category and call sign, and a table sorted by call sign. Both views filter through FilterUnit,
 * which combines each unit's own visibility with the attached monitor filter and writes the result
 * back to the unit. Initialize builds the layer, subscribes to changes and creates the views;
 * InitialiseFilter then attaches the filter and starts sending it the list's visible count.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using DynamicData;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor;

public class UnitsTabViewModel : BaseMonitorItemsViewModel, IContainBookOnState, ICadMapItemCollection<ICadMonitorMapItem>
{
    private readonly ICadService _cadService;
    /// <summary>
    /// Serves both as the map graphics layer and as the collection, keyed by UnitId, that both
    /// collection views are built over.
    /// </summary>
    private readonly CadBookOnAwareMapGraphicsLayer<CadUnitViewModel> _units;
    private IDisposable _unitChangeSubscription;
    private CadMonitorFilterViewModel _filter;
    private ICollectionView _listCollectionView;
    private ICollectionView _tableCollectionView;
    private CadUnitViewModel _selectedItem;

    public UnitsTabViewModel(
        ILogger<UnitsTabViewModel> logger,
        IUiContext uiContext,
        ICadService cadService,
        ICadBookOnStateViewModel bookOnState,
        ICadCodedValueSource codedValueSource)
        : base(logger, uiContext, cadService, bookOnState, codedValueSource)
    {
        _cadService = cadService;
        _units = new CadBookOnAwareMapGraphicsLayer<CadUnitViewModel>(bookOnState);
    }

    public override string AutomationId => "MonitorUnits";

    public override string Title => Resources.Cad_UnitPlural;

    public override string Icon => null;

    [ExcludeFromCodeCoverage]
    public CadBookOnAwareMapGraphicsLayer<CadUnitViewModel> Units => _units;

    public ICollectionView ListCollectionView => _listCollectionView;

    public ICollectionView TableCollectionView => _tableCollectionView;

    public CadMonitorFilterViewModel Filter => _filter;

    public CadUnitViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (SetProperty(ref _selectedItem, value))
            {
                OnSelectedItemChanged();
            }
        }
    }

    public override void Initialize(IMapContext mapContext, INavigationContext navigationContext)
    {
        base.Initialize(mapContext, navigationContext);

        _units.Initialize(mapContext, Resources.Cad_UnitLayer);
        _units.Layer?.ConfigureUnitLayer();

        // Changes are moved onto the UI dispatcher's scheduler because OnUnitsChanged creates view
        // models and alters the collection the views are bound to. The subscription is kept so
        // Destroy can stop it.
        _unitChangeSubscription = _cadService
            .ConnectToUnitChanges()
            .ObserveOn(_uiContext.DispatchService.Scheduler)
            .Subscribe(OnUnitsChanged);

        InitialiseListCollection();
        InitialiseTableCollection();
    }

    public void InitialiseFilter(CadMonitorFilterViewModel filter)
    {
        _filter = filter;
        _filter.FilterChanged += FilterOnFilterChanged;
        UpdateFilterCount();

        RaisePropertyChanged(nameof(Filter));
    }

    private void InitialiseListCollection()
    {
        _listCollectionView = _uiContext.CollectionViewManager.GetListView(_units);
        // List order puts units with an incident first, then higher status category codes, then
        // call signs A to Z. Live sorting re-sorts a unit when one of these properties changes.
        _listCollectionView.IsLiveSorting = true;
        _listCollectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.HasIncident), SortDirection.Descending));
        _listCollectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.StatusCategoryCode), SortDirection.Descending));
        _listCollectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.CallSign), SortDirection.Ascending));
        // With live filtering, a change to one of these properties re-runs FilterUnit for that
        // unit without a full Refresh; changes to other properties do not.
        _listCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsVisibleForCurrentUnit));
        _listCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsAssignedWithCurrent));
        _listCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.HasAssignments));
        _listCollectionView.IsLiveFiltering = true;
        _listCollectionView.Filter += o => FilterUnit((CadUnitViewModel)o);
        // Only the list view reports its changes, so the filter's unit count follows the list, not
        // the table.
        _listCollectionView.CollectionChanged += CollectionViewOnCollectionChanged;
        UpdateFilterCount();
    }

    private void InitialiseTableCollection()
    {
        _tableCollectionView = _uiContext.CollectionViewManager.GetListView(_units);
        _tableCollectionView.IsLiveSorting = true;
        _tableCollectionView.SortDescriptions.Add(new SortDescription(nameof(CadUnitViewModel.CallSign), SortDirection.Ascending));
        _tableCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsVisibleForCurrentUnit));
        _tableCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.IsAssignedWithCurrent));
        _tableCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.HasAssignments));
        _tableCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.AgencyCode));
        _tableCollectionView.LiveFilteringProperties.Add(nameof(CadUnitViewModel.CallSign));
        _tableCollectionView.IsLiveFiltering = true;
        _tableCollectionView.Filter += o => FilterUnit((CadUnitViewModel)o);
    }

    private void OnSelectedItemChanged()
    {
        SelectedItem?.SelectAndPan();
    }

    public IReadOnlyCollection<ICadMonitorMapItem> GetSelectedItems()
    {
        // Mirrors the layer's selection into SelectedItem when it holds at most one unit: one
        // selected unit becomes SelectedItem, none sets it to null, and two or more leave it
        // unchanged. The field is set through SetProperty rather than the setter, so
        // OnSelectedItemChanged does not run and the map is not panned again.
        var selectedItems = _units.SelectedItems;
        if (selectedItems.Count <= 1)
        {
            var singleItem = selectedItems.FirstOrDefault();
            SetProperty(ref _selectedItem, singleItem, nameof(SelectedItem));
        }

        return selectedItems;
    }

    private void FilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
    {
        // Filter changes that don't touch units are ignored. Otherwise both views are re-filtered
        // and NoItemText is re-read, since the search text it shows may have changed.
        if (e.AffectsUnits)
        {
            RefreshFilter();
            RaisePropertyChanged(nameof(NoItemText));
        }
    }

    public string NoItemText
    {
        get
        {
            if (!string.IsNullOrEmpty(Filter.SearchFilter.SearchText))
            {
                return string.Format(Resources.Cad_MonitorFilterNoUnitsForSearch, Filter.SearchFilter.SearchText);
            }

            return Resources.Cad_MonitorFilterNoUnits;
        }
    }

    private void RefreshFilter()
    {
        _listCollectionView?.Refresh();
        _tableCollectionView?.Refresh();
        UpdateFilterCount();
    }

    private bool FilterUnit(CadUnitViewModel unit)
    {
        // A unit passes only if it is visible for the current unit and, when a filter is attached,
        // the filter accepts its model; with no filter only the first test applies.
        var visible =
            unit.IsVisibleForCurrentUnit &&
            (_filter == null || _filter.ShowUnit(unit.Model));

        // The result is written back, so the unit's IsVisible flag follows the filter. Both views
        // call this with the same test, so they write the same value.
        unit.IsVisible = visible;

        return visible;
    }

    private void OnUnitsChanged(IChangeSet<ICadUnit, string> changeSet)
    {
        // Only Add and Remove are handled; other change reasons, such as Update, leave the layer
        // as it is.
        foreach (var change in changeSet)
        {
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
        // A repeated Add for a UnitId already in the layer is ignored, so no second graphic or
        // view model is made.
        if (_units.ContainsKey(unit.UnitId))
        {
            return;
        }

        // The graphic is added to the map layer first because the view model is created around it.
        // The view model is then added to the layer's collection, which puts it in both views, and
        // last it is bound to the search filter.
        var graphic = _units.Layer.AddGraphic(unit.CallSign, unit.Icon.ToMapIconDefinition(CommonMapIconSizes.SmallIconSize), unit.Location);
        var unitVm = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadUnitViewModel, IMapContext, IMapGraphic, ICadUnit>(
            MapContext,
            graphic,
            unit);
        _units.Add(unitVm);
        unitVm.InitialiseFilter(Filter.SearchFilter);
    }

    private void RemoveUnit(ICadUnit unit)
    {
        if (_units.Remove(unit.UnitId, out var vm))
        {
            DestroyUnit(vm);
        }
    }

    [ExcludeFromCodeCoverage(Justification = "Called from CollectionChanged event and not properly testable")]
    private void CollectionViewOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateFilterCount();
    }

    private void UpdateFilterCount()
    {
        // UnitCount becomes null if the list view hasn't been created yet; with no filter attached
        // there is nothing to update.
        if (_filter != null)
        {
            _filter.UnitCount = _listCollectionView?.Count;
        }
    }

    private void DestroyUnit(CadUnitViewModel vm)
    {
        vm.Destroy();
    }

    public override void Destroy()
    {
        // Event handlers and views are released first. Then the change subscription is disposed,
        // so no Add or Remove can run while the remaining unit view models and the layer are
        // destroyed.
        base.Destroy();

        if (_filter != null)
        {
            _filter.FilterChanged -= FilterOnFilterChanged;
        }
        if (_listCollectionView != null)
        {
            _listCollectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
            _listCollectionView.Destroy();
        }
        _tableCollectionView?.Destroy();
        _unitChangeSubscription?.Dispose();
        _units.ForEach(DestroyUnit);
        _units.Destroy();
    }
}
