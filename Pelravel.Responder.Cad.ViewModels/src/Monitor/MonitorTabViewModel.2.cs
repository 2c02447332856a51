/*
 * Main monitor tab. It holds the incident and unit sub-views, which share one filter, and shows a
 * busy flag while a pending monitor-areas transaction runs. The transaction status handler is
 * attached in the constructor and detached in Destroy. Initialize must run before anything that
 * reads Incidents or Units. It creates both sub-views, sets their map layer visibility from this
 * tab's selection, gives each the filter, and selects the incidents sub-view by default. Any later
 * change to this tab's selection shows or hides both layers.
 */
using System;
using Pelravel.Responder.Cad.Services.Models.Transaction.Event;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class MonitorTabViewModel : BaseMonitorTabViewModel, IContainBookOnState
    {
        private readonly ILogger<MonitorTabViewModel> _logger;
        private readonly IUiContext _uiContext;
        private readonly Services.Models.MonitorAreas.IPendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
        private bool _isUpdating;

        public MonitorTabViewModel(ILogger<MonitorTabViewModel> logger, IUiContext uiContext, ICadService cadService, ICadBookOnStateViewModel bookOnState, CadMonitorFilterViewModel filter)
        {
            _logger = logger;
            _uiContext = uiContext;
            _pendingMonitorAreasTransaction = cadService.CurrentSession.PendingMonitorAreasTransaction;

            BookOnState = bookOnState;
            Filter = filter;
            // Attached here, before Initialize, so IsUpdating follows the transaction for this
            // view model's whole life.
            _pendingMonitorAreasTransaction.StatusChanged += PendingMonitorAreasTransactionOnStatusChanged;
        }

        public override void Initialize(IMapContext mapContext)
        {
            base.Initialize(mapContext);
            Incidents = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentsViewModel, IMapContext>(mapContext);
            Units = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadUnitsViewModel, IMapContext>(mapContext);
            // This needs Incidents and Units to exist, so it runs only after both are created.
            UpdateLayerVisibility();

            Incidents.InitialiseFilter(Filter);
            Units.InitialiseFilter(Filter);
            // The incidents sub-view starts as the selected one.
            Incidents.IsSelected = true;
        }

        public override string Title => Resources.Cad_MonitorTabTitle;
        public override string Icon => "IconFilterSm";
        public CadIncidentsViewModel Incidents { get; private set; }
        public CadUnitsViewModel Units { get; private set; }
        public CadMonitorFilterViewModel Filter { get; }
        public ICadBookOnStateViewModel BookOnState { get; }

        public bool IsUpdating
        {
            get => _isUpdating;
            set => SetProperty(ref _isUpdating, value);
        }

        private void PendingMonitorAreasTransactionOnStatusChanged(object sender, EventArgs e)
        {
            // Set again on each status change, so IsUpdating reflects the transaction's current
            // IsInProgress value.
            IsUpdating = _pendingMonitorAreasTransaction.IsInProgress;
        }

        protected override void OnIsSelectedChanged()
        {
            // Both map layers are shown only while this tab is selected.
            UpdateLayerVisibility();
        }

        private void UpdateLayerVisibility()
        {
            Incidents.Incidents.UpdateDesiredVisibility(IsSelected);
            Units.Units.UpdateDesiredVisibility(IsSelected);
        }

        /// <summary>
        /// Detaches the transaction handler that the constructor attached, then destroys the
        /// sub-views and the filter that this tab owns.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            _pendingMonitorAreasTransaction.StatusChanged -= PendingMonitorAreasTransactionOnStatusChanged;
            Incidents.Destroy();
            Units.Destroy();
            Filter.Destroy();
        }
    }
}
