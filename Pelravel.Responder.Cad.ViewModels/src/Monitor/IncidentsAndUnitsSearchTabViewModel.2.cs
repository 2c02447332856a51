/*
 * Search tab that lists every incident and unit from the CAD service as one sorted, filtered list,
 * and draws each one on a map layer. Initialize must run after construction. It sets the parent
 * tab that drives layer visibility, subscribes to the unit and incident change streams on the UI
 * scheduler, and builds the collection view. Add and remove changes create or destroy per-item
 * view models, each with its own graphic and selection hook. Search text changes call Refresh
 * through the filter callback. The view is re-filtered whenever this tab becomes selected. Destroy
 * undoes each subscription.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class IncidentsAndUnitsSearchTabViewModel : BaseMonitorTabViewModel, IContainBookOnState
    {
        /// <summary>
        /// Keyed by UnitId for units and IncidentId for incidents, so both kinds share one key
        /// space.
        /// </summary>
        private readonly CadBookOnAwareMapGraphicsLayer<ICadMonitorItem> _items;
        private IDisposable _unitChangeSubscription;
        private IDisposable _incidentChangeSubscription;
        private readonly IUiContext _uiContext;
        private readonly ICadService _cadService;
        private readonly ICadCodedValueSource _codedValueSource;
        private readonly ICadCurrentSession _currentSession;
        private ICollectionView _collectionView;
        private string _selectedAreas;
        private BaseMonitorTabViewModel _parent;

        public IncidentsAndUnitsSearchTabViewModel(IUiContext uiContext, ICadService cadService, ICadBookOnStateViewModel bookOnState, ICadCodedValueSource codedValueSource)
        {
            BookOnState = bookOnState;
            _uiContext = uiContext;
            _cadService = cadService;
            _codedValueSource = codedValueSource;
            _currentSession = _cadService.CurrentSession;
            Selector = new CadMonitorSelector();
            // The filter calls Refresh back when the search changes, and this can happen before
            // Initialize has built the collection view.
            Filter = new CadMonitorSearchFilter(Refresh);
            _items = new CadBookOnAwareMapGraphicsLayer<ICadMonitorItem>(bookOnState);
        }

        /// <summary>
        /// This overload replaces the single-argument Initialize. _parent has to be assigned before
        /// UpdateLayerVisibility runs, because that method reads the parent's IsSelected.
        /// </summary>
        public void Initialize(IMapContext mapContext, BaseMonitorTabViewModel parent)
        {
            base.Initialize(mapContext);

            _parent = parent;
            _items.Initialize(mapContext, "IncidentAndUnitsSearch");
            // ObserveOn moves change handling onto the UI scheduler, so _items is only changed on
            // the UI thread.
            _unitChangeSubscription = _cadService
                                          .ConnectToUnitChanges()
                                          .ObserveOn(_uiContext.DispatchService.Scheduler)
                                          .Subscribe(OnUnitsChanged);

            _incidentChangeSubscription = _cadService
                                          .ConnectToIncidentChanges()
                                          .ObserveOn(_uiContext.DispatchService.Scheduler)
                                          .Subscribe(OnIncidentsChanged);
            // Session changes can arrive on any thread; OnSessionChanged marshals the label update
            // to the dispatcher.
            _currentSession.SessionChanged += OnSessionChanged;
            UpdateLayerVisibility();
            UpdateSelectedAreas();
            InitialiseCollection();
        }
        public override string Title => Resources.Cad_IncidentsAndUnits;
        public override string Icon => null;

        public ICadBookOnStateViewModel BookOnState { get; }

        private void OnSelectedChanged(object sender, EventArgs eventArgs)
        {
            if (sender is ICadMonitorItem cadMonitorItem)
            {
                Selector.OnItemSelectionChange(cadMonitorItem);
            }
        }
        public CadBookOnAwareMapGraphicsLayer<ICadMonitorItem> Items => _items;
        public CadMonitorSearchFilter Filter { get; }
        public CadMonitorSelector Selector { get; }

        public string SelectedAreas
        {
            get => _selectedAreas;
            private set => SetProperty(ref _selectedAreas, value);
        }

        private void OnSessionChanged(object sender, EventArgs e)
        {
            // Queued on the dispatcher so SelectedAreas is set on the UI thread.
            _uiContext.DispatchService.InvokeAsync(UpdateSelectedAreas);
        }

        private void UpdateSelectedAreas()
        {
            // Builds a label that begins with the "my incidents" text, followed by a comma and the
            // session's monitor areas.
            SelectedAreas = $"{Resources.Cad_MyIncidents}, {_currentSession.Session.GetMonitorAreas(_codedValueSource, false)}";
        }

        private void InitialiseCollection()
        {
            _collectionView = _uiContext.CollectionViewManager.GetDefaultView(_items);
            _collectionView.SortDescriptions.Add(new SortDescription("Label"));
            _collectionView.Filter += o => FilterItem((ICadMonitorItem)o);
        }

        /// <summary>
        /// Checks for null because the filter can call this before InitialiseCollection has created
        /// the view.
        /// </summary>
        private void Refresh()
        {
            if (_collectionView != null)
            {
                _collectionView.Refresh();
            }
        }

        /// <summary>
        /// An item appears only if it is visible for the current unit and one of two things holds:
        /// the search text is non-blank and the item contains it, or this tab is not selected. For
        /// example, with the tab selected and empty search text, every item is hidden; with the tab
        /// unselected, every item visible for the unit is shown. The result is also written to
        /// item.IsVisible, which keeps the map graphic in step with the list.
        /// </summary>
        private bool FilterItem(ICadMonitorItem item)
        {
            bool show = item.IsVisibleForCurrentUnit && ((!string.IsNullOrWhiteSpace(Filter.SearchText) && item.ContainsText(Filter.SearchText)) || !IsSelected); 
            item.IsVisible = show;
            return show;
        }

        private void OnUnitsChanged(IChangeSet<ICadUnit, string> changeSet)
        {
            foreach (var change in changeSet)
            {
                // Only Add and Remove are handled; other change reasons leave the existing item as
                // it is.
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

        private void RemoveUnit(ICadUnit unit)
        {
            // Unhooking and Destroy happen only when the removed item is a unit view model. An
            // unknown id does nothing.
            if (_items.Remove(unit.UnitId, out var item))
            {
                if (item is CadUnitViewModel cadUnit)
                {
                    cadUnit.Graphic.SelectedChanged -= OnSelectedChanged;
                    cadUnit.Destroy();
                }
            }
        }

        private void AddUnit(ICadUnit unit)
        {
            // A duplicate add is ignored, so a unit is never given a second graphic.
            if (!_items.ContainsKey(unit.UnitId))
            {
                var graphic = _items.Layer.AddGraphic();
                var cadUnit = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadUnitViewModel, IMapContext, IMapGraphic, ICadUnit>(
                    MapContext,
                    graphic,
                    unit);
                _items.Add(cadUnit);
                cadUnit.Graphic.SelectedChanged += OnSelectedChanged;
                // Each item receives the shared Filter so that it can react to the search text.
                cadUnit.InitialiseFilter(Filter);
            }
        }

        private void OnIncidentsChanged(IChangeSet<ICadIncident, string> changeSet)
        {
            foreach (var change in changeSet)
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

        private void RemoveIncident(ICadIncident incident)
        {
            // Same cleanup as RemoveUnit, but only for incident view models.
            if (_items.Remove(incident.IncidentId, out var item))
            {
                if (item is CadIncidentViewModel cadIncident)
                {
                    cadIncident.Graphic.SelectedChanged -= OnSelectedChanged;
                    cadIncident.Destroy();
                }
            }
        }

        private void AddIncident(ICadIncident incident)
        {
            // Skipped when the key is already present. Because units and incidents share keys,
            // this includes a unit that has the same id.
            if (!_items.ContainsKey(incident.IncidentId))
            {
                var graphic = _items.Layer.AddGraphic();
                var cadIncident = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentViewModel, IMapContext, IMapGraphic, ICadIncident>(
                    MapContext,
                    graphic,
                    incident);
                _items.Add(cadIncident);
                cadIncident.Graphic.SelectedChanged += OnSelectedChanged;
                cadIncident.InitialiseFilter(Filter);
            }
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            if (IsSelected)
            {
                // FilterItem depends on IsSelected, so the view is re-filtered when the tab
                // becomes selected.
                Refresh();
            }
        }

        /// <summary>
        /// Follows the parent tab's selection, not this tab's own. It is public so that the owner
        /// can call it again when the parent's selection changes.
        /// </summary>
        public void UpdateLayerVisibility()
        {
            _items.UpdateDesiredVisibility(_parent.IsSelected);
        }
        public override void Destroy()
        {
            base.Destroy();
            _currentSession.SessionChanged -= OnSessionChanged;
            // Null-conditional because Destroy may run without Initialize having created these.
            _unitChangeSubscription?.Dispose();
            _incidentChangeSubscription?.Dispose();
            _collectionView?.Destroy();
            _items?.Destroy();
        }
    }
}
