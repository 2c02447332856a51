/*
 * Tab for the current unit's assigned incidents and the units attached to the incident it is now
 * assigned to. Initialize hooks CurrentUnitChanged, builds the sorted collection view and loads
 * the current unit. Each time the unit changes, the old unit's state is torn down and the new
 * unit's state is built. Assignment updates are marshalled to the dispatcher. They diff the
 * incident list against the layer, adding, updating or removing view models, and then point the
 * units list at the assigned incident's units. Destroy reverses the subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class MyIncidentsTabViewModel : BaseMonitorTabViewModel, IContainBookOnState
    {
        private readonly CadBookOnAwareMapGraphicsLayer<CadAssignedIncidentViewModel> _incidents;
        private readonly AssignedUnitsViewModel _units;
        private readonly IUiContext _context;
        private readonly ICadService _cadService;
        private ICadUnit _unit;
        private ICadUnitAssignedIncidents _assignedIncidents;
        private ActionCommand<CadAssignedIncidentViewModel> _showDetailsCommand;
        private ActionCommand _goToMonitorCommand;
        private string _assignedIncidentId;
        private ICollectionView _collectionView;

        /// <summary>
        /// The logger argument is not stored.
        /// </summary>
        public MyIncidentsTabViewModel(ILogger<MyIncidentsTabViewModel> logger, IUiContext uiContext, ICadService cadService, ICadBookOnStateViewModel bookOnState)
        {
            BookOnState = bookOnState;
            _context = uiContext;
            _cadService = cadService;
            Selector = new CadMonitorSelector();
            _incidents = new CadBookOnAwareMapGraphicsLayer<CadAssignedIncidentViewModel>(bookOnState);
            _units = new AssignedUnitsViewModel(uiContext, bookOnState);
        }

        public override void Initialize(IMapContext mapContext)
        {
            base.Initialize(mapContext);
            _incidents.Initialize(mapContext, "Incidents");
            _units.Initialize(mapContext,"AssignedUnits");
            _cadService.CurrentUnitChanged += OnCurrentUnitChanged;
            UpdateLayerVisibility();
            // The collection view must exist before RefreshCurrentUnit, because RefreshIncidents
            // calls _collectionView.Refresh with no null check.
            InitialiseCollection();
            RefreshCurrentUnit();
        }
        public override string Title => Resources.Cad_MonitorIncidentsTabTitle;
        public override string Icon => "IconIncident";
        public ICadBookOnStateViewModel BookOnState { get; }

        /// <summary>
        /// Both commands are created lazily on first access and then reused.
        /// </summary>
        public ActionCommand<CadAssignedIncidentViewModel> ShowDetailsCommand => _showDetailsCommand ?? (_showDetailsCommand = new ActionCommand<CadAssignedIncidentViewModel>(OnShowDetails));
        public ActionCommand GoToMonitorCommand => _goToMonitorCommand ?? (_goToMonitorCommand = new ActionCommand(GoToMonitor));
        public ObservableCollection<CadAssignedIncidentViewModel> Incidents => _incidents;
        public ObservableCollection<CadUnitViewModel> Units => _units;
        public CadMonitorSelector Selector { get;}

        private void OnAssignedIncidentsUpdated(object sender, EventArgs eventArgs)
        {
            // Assignment updates may be raised off the UI thread, so the refresh is queued on the
            // dispatcher.
            _context.DispatchService.InvokeAsync(RefreshIncidents);
        }

        private void OnCurrentUnitChanged(object sender, EntityChangeArgs<ICadUnit> args)
        {
            _context.DispatchService.InvokeAsync(RefreshCurrentUnit);
        }

        private void RefreshCurrentUnit()
        {
            var unit = _cadService.CurrentUnit;

            // An unchanged unit is a no-op. Any other change, including a change to or from null,
            // tears down the old state before building the new.
            if (!Equals(_unit, unit))
            {
                DestroyCurrentUnit();
                InitCurrentUnit(unit);
            }
        }
        /// <summary>
        /// Resets every piece of per-unit state. This leaves the tab empty and unsubscribed, ready
        /// for InitCurrentUnit or for Destroy.
        /// </summary>
        private void DestroyCurrentUnit()
        {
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

        private void InitCurrentUnit(ICadUnit currentUnit)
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

        private void RefreshIncidents()
        {
            if (_assignedIncidents != null)
            {
                // Entries with no Incident are skipped. ToDictionary throws if two entries share
                // an IncidentId.
                var allIncidents = _assignedIncidents
                                   .AllIncidents
                                   .Where(x => x.Incident != null)
                                   .ToDictionary(x => x.IncidentId);

                // Remove items not present in all incidents
                foreach (var key in _incidents.Keys.Where(key => !allIncidents.ContainsKey(key)))
                {
                    RemoveIncident(key);
                }

                // Add or update
                foreach (var kvp in allIncidents)
                {
                    // Diff example: the layer holds A and B, and the service reports B and C. A is
                    // removed, B is updated in place, and C is added.
                    if (_incidents.TryGetValue(kvp.Key, out var incident))
                    {
                        incident.Update(kvp.Value);
                    }
                    else
                    {
                        AddIncident(kvp.Value);
                    }
                }

                // Runs after the add/update pass, so the assigned incident's view model exists if
                // it was reported with a non-null Incident.
                UpdateAssignedIncident(_assignedIncidents.AssignedIncident?.IncidentId);
            }
            // Runs even when there are no assigned incidents, so the view reflects items that were
            // cleared.
            _collectionView.Refresh();
        }

        private void AddIncident(ICadUnitAssignedIncident incident)
        {
            // Each incident gets its own graphic on the layer before its view model is created
            // around it.
            var graphic = _incidents.Layer.AddGraphic();
            var cadIncident = _context.ParameterizedViewModelFactory.CreateViewModel<CadAssignedIncidentViewModel, IMapContext, IMapGraphic, ICadUnitAssignedIncident>(
                MapContext,
                graphic,
                incident);
            _incidents.Add(cadIncident);
            cadIncident.Graphic.SelectedChanged += OnSelectedChanged;
        }
        private void RemoveIncident(string id)
        {
            if (_incidents.Remove(id, out var incident))
            {
                DestroyIncident(incident);
                // If the removed incident was the assigned one, its units list is cleared as well.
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
            // A null id, or an id with no matching view model, clears the units list.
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
            cadIncident.Graphic.SelectedChanged -= OnSelectedChanged;
            cadIncident.Destroy();
        }
        private void InitialiseCollection()
        {
            _collectionView = _context.CollectionViewManager.GetDefaultView(_incidents);
            // Live sorting re-orders rows as Relationship or DispatchOrder changes, with
            // Relationship compared first.
            _collectionView.IsLiveSorting = true;
            _collectionView.SortDescriptions.Add(new SortDescription("Relationship"));
            _collectionView.SortDescriptions.Add(new SortDescription("DispatchOrder"));
        }

        private void OnSelectedChanged(object sender, EventArgs eventArgs)
        {
            if (sender is ICadMonitorItem cadMonitorItem)
            {
                Selector.OnItemSelectionChange(cadMonitorItem);
            }
            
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
            incident.NavigateExpandedView();
        }

        private void GoToMonitor()
        {
            // Asks whoever handles this message to switch to the main monitor tab.
            _context.Messenger.Publish(OpenMonitorTabMessage.Create<MonitorTabViewModel>());
        }

        /// <summary>
        /// Unhooks the unit event first so that no refresh is queued during teardown.
        /// DestroyCurrentUnit then clears the items before the layers themselves are destroyed.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            _cadService.CurrentUnitChanged -= OnCurrentUnitChanged;
            _collectionView?.Destroy();
            DestroyCurrentUnit();
            _incidents?.Destroy();
            _units?.Destroy();
        }
    }
}
