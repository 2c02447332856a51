/*
 * Shows the incidents assigned to the dispatch service's current unit, and the units on the one
 * incident that unit is assigned to. When the current unit changes, everything from the previous
 * unit is torn down and the new unit's assignments are loaded. Later assignment updates are
 * reconciled in place by incident id. Both event handlers hand their work to the UI dispatcher
 * before touching the collections. Initialize must build the collection view before loading the
 * unit, because each reconciliation refreshes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class MyIncidentsTabViewModel : BaseMonitorTabViewModel, IContainBookOnState, ICadMonitorItemCollection
    {
        /// <summary>
        /// Keyed by incident id, holding one view model and one map graphic per assigned incident.
        /// </summary>
        private readonly CadBookOnAwareMapGraphicsLayer<CadAssignedIncidentViewModel> _incidents;
        /// <summary>
        /// Mirrors the assigned units of the incident held in _assignedIncidentId.
        /// </summary>
        private readonly AssignedUnitsViewModel _units;
        private readonly IUiContext _context;
        private readonly ICadService _cadService;

        /// <summary>
        /// The unit whose assignments are loaded, or null when there is none.
        /// </summary>
        private ICadUnit _unit;
        private ICadUnitAssignedIncidents _assignedIncidents;
        private ActionCommand<CadAssignedIncidentViewModel> _showDetailsCommand;
        private ActionCommand _goToMonitorCommand;
        /// <summary>
        /// Id of the incident the unit is assigned to. It is null when there is none or once that
        /// incident is removed.
        /// </summary>
        private string _assignedIncidentId;
        private ICollectionView _collectionView;

        public MyIncidentsTabViewModel(ILogger<MyIncidentsTabViewModel> logger,
            IUiContext uiContext,
            ICadService cadService,
            ICadBookOnStateViewModel bookOnState)
        {
            BookOnState = bookOnState;
            _context = uiContext;
            _cadService = cadService;
            _incidents = new CadBookOnAwareMapGraphicsLayer<CadAssignedIncidentViewModel>(bookOnState);
            _units = new AssignedUnitsViewModel(uiContext, bookOnState);
        }

        public override void Initialize(Core.Mapping.ViewModels.MapContext.IMapContext mapContext)
        {
            base.Initialize(mapContext);
            _incidents.Initialize(mapContext, "Incidents");
            _incidents.Layer?.ConfigureIncidentLayer();

            _units.Initialize(mapContext, "AssignedUnits");
            _units.Layer?.ConfigureUnitLayer();

            _cadService.CurrentUnitChanged += OnCurrentUnitChanged;

            UpdateLayerVisibility();

            // Must come before RefreshCurrentUnit, which refreshes the view without a null check.
            InitialiseCollection();
            RefreshCurrentUnit();
        }

        public override string AutomationId => "MonitorMyIncidentsTab";
        public override string Title => 
            Resources.Cad_MonitorIncidentsTabTitle;
        public override string Icon => "IconIncident";
        public ICadBookOnStateViewModel BookOnState { get; }
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public ActionCommand<CadAssignedIncidentViewModel> ShowDetailsCommand =>
            _showDetailsCommand ?? (_showDetailsCommand = new ActionCommand<CadAssignedIncidentViewModel>(OnShowDetails));
        public ActionCommand GoToMonitorCommand => _goToMonitorCommand ?? (_goToMonitorCommand = new ActionCommand(GoToMonitor));
        public ObservableCollection<CadAssignedIncidentViewModel> Incidents => _incidents;
        public ObservableCollection<CadUnitViewModel> Units => _units;

        public IReadOnlyCollection<ICadMonitorItem> GetSelectedItems()
        {
            // The incidents' selection is cast to the common item interface before the two
            // selections are merged.
            return ((IReadOnlyCollection<ICadMonitorItem>)_incidents.SelectedItems).CombineSelection(_units.SelectedItems);
        }

        private void OnAssignedIncidentsUpdated(object sender, EventArgs eventArgs)
        {
            _context.DispatchService.InvokeAsync(RefreshIncidents);
        }

        private void OnCurrentUnitChanged(object sender, EntityChangeArgs<ICadUnit> args)
        {
            _context.DispatchService.InvokeAsync(RefreshCurrentUnit);
        }

        private void RefreshCurrentUnit()
        {
            var currentUnit = _cadService.CurrentUnit;
            // The same unit reference means nothing has changed. Any other value, null included,
            // replaces the old unit's state.
            if (!Equals(_unit, currentUnit))
            {
                DestroyCurrentUnit();
                InitCurrentUnit(currentUnit);
            }
        }

        private void DestroyCurrentUnit()
        {
            // Detaches from the old unit's assignments before the references are dropped.
            if (_assignedIncidents != null)
            {
                _assignedIncidents.AssignmentsUpdated -= OnAssignedIncidentsUpdated;
            }
            _unit = null;
            _assignedIncidents = null;
            _assignedIncidentId = null;

            // Destroys every incident view model as well as clearing the list.
            _incidents.ClearAndDestroyItems();

            _units.StopObserving();
        }

        private void InitCurrentUnit(ICadUnit currentUnit)
        {
            // With no current unit, the tab stays empty after the teardown.
            if (currentUnit != null)
            {
                _unit = currentUnit;
                _assignedIncidents = currentUnit.AssignedIncidents;
                if (_assignedIncidents != null)
                {
                    _assignedIncidents.AssignmentsUpdated += OnAssignedIncidentsUpdated;
                }
                // Loads the current assignments now instead of waiting for the first update event.
                RefreshIncidents();
            }
        }

        private void RefreshIncidents()
        {
            if (_assignedIncidents != null)
            {
                // Entries with a null incident are dropped, and the rest are keyed by IncidentId.
                // A repeated IncidentId makes ToDictionary throw.
                var allIncidents = _assignedIncidents
                    .AllIncidents
                    .Where(x => x.Incident != null)
                    .ToDictionary(x => x.IncidentId);

                // Example: with stored ids A and B and current ids B and C, A is removed here, B
                // is updated and C is added below.
                foreach (var key in _incidents.Keys.Where(key => !allIncidents.ContainsKey(key)))
                {
                    RemoveIncident(key);
                }

                foreach (var (id, incident) in allIncidents)
                {
                    // Existing view models are updated in place instead of being recreated with a
                    // new graphic.
                    if (_incidents.TryGetValue(id, out var existing))
                    {
                        existing.Update(incident);
                    }
                    else
                    {
                        AddIncident(incident);
                    }
                }

                // Runs after the adds, so a newly assigned incident can already be found by id.
                UpdateAssignedIncident(_assignedIncidents.AssignedIncident?.IncidentId);
            }
            // Refreshes even when there are no assignments, so the sorted view matches the current
            // list.
            _collectionView.Refresh();
        }

        private void AddIncident(ICadUnitAssignedIncident incident)
        {
            var graphic = _incidents.Layer.AddGraphic();
            var cadIncident = _context.ParameterizedViewModelFactory.CreateViewModel<CadAssignedIncidentViewModel, IMapContext, IMapGraphic, ICadUnitAssignedIncident>(MapContext, graphic, incident);
            _incidents.Add(cadIncident);
        }

        private void RemoveIncident(string id)
        {
            // Only a stored id is destroyed. If it was the assigned incident, the units layer
            // stops following it too.
            if (_incidents.Remove(id, out var item))
            {
                DestroyIncident(item);
                if (Equals(_assignedIncidentId, id))
                {
                    _assignedIncidentId = null;
                    _units.StopObserving();
                }
            }
        }

        private void UpdateAssignedIncident(string id)
        {
            _assignedIncidentId = id;
            // Observing units needs both an id and a stored view model for it. Otherwise the units
            // list stops following any incident.
            if (id != null && _incidents.TryGetValue(id, out var incident))
            {
                _units.Observe(incident.AssignedUnits.ObservableItems);
            }
            else
            {
                _units.StopObserving();
            }
        }

        private void DestroyIncident(CadAssignedIncidentViewModel cadIncident)
        {
            cadIncident.Destroy();
        }

        private void InitialiseCollection()
        {
            _collectionView = _context.CollectionViewManager.GetDefaultView(_incidents);
            // Live sorting re-sorts items as their Relationship or DispatchOrder changes, with
            // Relationship as the first key.
            _collectionView.IsLiveSorting = true;
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadAssignedIncidentViewModel.Relationship), SortDirection.Ascending));
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadAssignedIncidentViewModel.DispatchOrder), SortDirection.Ascending));
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            UpdateLayerVisibility();
        }

        private void UpdateLayerVisibility()
        {
            _incidents.UpdateDesiredVisibility(IsSelected);
            _units.UpdateDesiredVisibility(IsSelected);
        }

        private void OnShowDetails(CadAssignedIncidentViewModel incident)
        {
            incident.NavigateExpandedView(CadExpandedIncidentActions.ShowSummary);
        }

        private void GoToMonitor()
        {
            // Asks through the messenger for the tab of type MonitorTabViewModel to be opened.
            _context.Messenger.Publish(OpenMonitorTabMessage.Create<MonitorTabViewModel>());
        }

        public override void Destroy()
        {
            // Stops listening for unit changes, then tears down the per-unit state and both
            // layers.
            base.Destroy();
            _cadService.CurrentUnitChanged -= OnCurrentUnitChanged;
            _collectionView?.Destroy();
            DestroyCurrentUnit();
            _incidents?.Destroy();
            _units?.Destroy();
        }
    }
}
