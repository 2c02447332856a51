/*
 * Keeps one combined list of incident and unit items in step with the dispatch service's live
 * incident and unit change streams, and shows it through a sorted, filtered view. Initialize must
 * run after construction: it sets the map context and the parent tab, creates the map layers,
 * subscribes to both streams on the UI scheduler and builds the view. Each added entity becomes a
 * view model with its own map graphic, and each removed one is taken out by id and destroyed. The
 * search filter calls Refresh whenever it changes, and the view's filter predicate writes each
 * item's visibility back onto the item.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor
{
    public class IncidentsAndUnitsSearchTabViewModel : BaseMonitorTabViewModel, IContainBookOnState, ICadMapItemCollection<ICadMonitorMapItem>
    {
        /// <summary>
        /// Disposed in Destroy, and null until Initialize runs.
        /// </summary>
        private IDisposable _unitChangeSubscription;
        private IDisposable _incidentChangeSubscription;
        private readonly ICadService _cadService;
        private readonly ICadCodedValueSource _codedValueSource;
        private readonly ICadCurrentSession _currentSession;
        private readonly IncidentAndUnitCollection _items;
        /// <summary>
        /// Null until InitialiseCollection runs, which is why Refresh checks it.
        /// </summary>
        private ICollectionView _collectionView;
        private string _selectedAreas;
        /// <summary>
        /// The hosting tab, whose IsSelected drives map layer visibility in place of this tab's
        /// own.
        /// </summary>
        private BaseMonitorTabViewModel _parent;

        public IncidentsAndUnitsSearchTabViewModel(ILogger<IncidentsAndUnitsSearchTabViewModel> logger,
            IUiContext uiContext,
            ICadService cadService,
            ICadBookOnStateViewModel bookOnState,
            ICadCodedValueSource codedValueSource)
            : base(logger, uiContext)
        {
            BookOnState = bookOnState;
            _cadService = cadService;
            _codedValueSource = codedValueSource;
            _currentSession = _cadService.CurrentSession;
            // The filter gets Refresh as its callback, so a change re-runs FilterItem over every
            // item. A callback before Initialize does nothing because _collectionView is still
            // null.
            Filter = new CadMonitorSearchFilter(Refresh);
            _items = new IncidentAndUnitCollection(bookOnState);
        }

        public void Initialize(IMapContext mapContext, INavigationContext navigationContext, BaseMonitorTabViewModel parent)
        {
            base.Initialize(mapContext, navigationContext);
            _parent = parent;
            // Incidents and units share this one keyed collection, with a separately named layer
            // for each kind.
            _items.Initialize(mapContext, "IncidentSearch", "UnitSearch");
            // ObserveOn moves change handling onto the UI dispatcher's scheduler, so _items is
            // only changed there.
            _unitChangeSubscription = _cadService.ConnectToUnitChanges().ObserveOn(_uiContext.DispatchService.Scheduler).Subscribe(OnUnitsChanged);
            _incidentChangeSubscription = _cadService.ConnectToIncidentChanges().ObserveOn(_uiContext.DispatchService.Scheduler).Subscribe(OnIncidentsChanged);

            _currentSession.SessionChanged += OnSessionChanged;

            // Reads _parent, so it must follow the assignment above.
            UpdateLayerVisibility();
            UpdateSelectedAreas();
            InitialiseCollection();
        }

        public override string AutomationId => "MonitorIncidentsAndUnitsSearch";
        public override string Title => Resources.Cad_IncidentsAndUnits;
        public override string Icon => null;

        public ICadBookOnStateViewModel BookOnState { get; }
        public IncidentAndUnitCollection Items => _items;

        public CadMonitorSearchFilter Filter { get; }

        public string SelectedAreas
        {
            get => _selectedAreas;
            private set => SetProperty(ref _selectedAreas, value);
        }

        public IReadOnlyCollection<ICadMonitorMapItem> GetSelectedItems()
        {
            return _items.SelectedItems;
        }

        private void OnSessionChanged(object sender, EventArgs e)
        {
            // InvokeAsync sets SelectedAreas on the UI dispatcher whatever thread raised the
            // event.
            _uiContext.DispatchService.InvokeAsync(UpdateSelectedAreas);
        }

        private void UpdateSelectedAreas()
        {
            // Builds the label from the my-incidents resource text, a comma and a space, then the
            // session's monitor areas resolved through the coded value source.
            SelectedAreas = $"{Resources.Cad_MyIncidents}, {_currentSession.Session.GetMonitorAreas(_codedValueSource)}";
        }

        private void InitialiseCollection()
        {
            _collectionView = _uiContext.CollectionViewManager.GetDefaultView(_items);
            // Items are sorted by label in ascending order.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(ICadMonitorMapItem.Label), SortDirection.Ascending));
            // The cast requires every object in the view to be an ICadMonitorItem.
            _collectionView.Filter += o => FilterItem((ICadMonitorMapItem)o);
        }

        private void Refresh()
        {
            _collectionView?.Refresh();
        }

        private bool FilterItem(ICadMonitorMapItem item)
        {
            // An item passes only if it is visible for the current unit. While this tab is
            // selected, the search text must also be non-blank and found in the item; while it is
            // not selected, the text is ignored. Example: the tab is selected and the search text
            // is empty, so every item is hidden. When the tab is not selected, every item visible
            // for the unit passes.
            var result = item.IsVisibleForCurrentUnit &&
                         ((!string.IsNullOrWhiteSpace(Filter.SearchText) && item.ContainsText(Filter.SearchText)) || !IsSelected);
            // The outcome is stored on the item as well as returned to the view.
            item.IsVisible = result;
            return result;
        }

        private void OnUnitsChanged(IChangeSet<ICadUnit, string> changeSet)
        {
            foreach (var change in changeSet)
            {
                // Only adds and removes are handled, and any other change reason leaves the list
                // as it is.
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
            // The id is looked up in the combined collection, so the type check below destroys the
            // item only when it is a unit view model.
            if (_items.Remove(unit.UnitId, out var item))
            {
                if (item is CadUnitViewModel model)
                {
                    model.Destroy();
                }
            }
        }
        
        private void AddUnit(ICadUnit unit)
        {
            // An id that is already present is skipped, so a repeated add creates no second
            // graphic.
            if (!_items.ContainsKey(unit.UnitId))
            {
                var graphic = _items.UnitLayer.AddGraphic();
                // The factory receives the map context, the new graphic and the service unit.
                var cadUnit = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadUnitViewModel, IMapContext, IMapGraphic, ICadUnit>(MapContext, graphic, unit);
                _items.Add(cadUnit);
                // The filter is connected only after the item is in the collection.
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
            if (_items.Remove(incident.IncidentId, out var item))
            {
                if (item is CadIncidentViewModel model)
                {
                    model.Destroy();
                }
            }
        }
        
        private void AddIncident(ICadIncident incident)
        {
            if (!_items.ContainsKey(incident.IncidentId))
            {
                var graphic = _items.IncidentLayer.AddGraphic();
                var cadIncident = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentViewModel, IMapContext, IMapGraphic, ICadIncident, INavigationContext>(MapContext, graphic, incident, NavigationContext);
                _items.Add(cadIncident);
                cadIncident.InitialiseFilter(Filter);
            }
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            // Re-runs the filter when the tab becomes selected, because FilterItem's result
            // depends on IsSelected.
            if(IsSelected)
            {
                Refresh();
            }
        }

        public void UpdateLayerVisibility()
        {
            // Public so the parent tab can call it when its own selection changes.
            _items.UpdateDesiredVisibility(_parent.IsSelected);
        }

        public override void Destroy()
        {
            // Detaches the session event and disposes both subscriptions before the view and the
            // items are torn down.
            base.Destroy();
            _currentSession.SessionChanged -= OnSessionChanged;
            _unitChangeSubscription?.Dispose();
            _incidentChangeSubscription?.Dispose();
            _collectionView?.Destroy();
            _items?.Destroy();
        }
    }
}
