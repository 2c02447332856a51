/*
 * Monitor tab that pairs an incident list and a unit list, both built on the shared map context
 * and wired to one monitor filter. The constructor starts listening to the session's pending
 * monitor-areas transaction and mirrors whether it is in progress into IsUpdating; Destroy stops
 * listening. Initialize must run before the tab's selection changes, because layer visibility
 * reads the two lists it creates.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class MonitorTabViewModel : BaseMonitorTabViewModel, IContainBookOnState, ICadMonitorItemCollection
    {
        private readonly ILogger<MonitorTabViewModel> _logger;
        private readonly IUiContext _uiContext;
        private readonly IPendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
        /// <summary>
        /// Backs IsUpdating, which reflects whether the pending transaction is in progress.
        /// </summary>
        private bool _isUpdating;

        public MonitorTabViewModel(ILogger<MonitorTabViewModel> logger,
            IUiContext uiContext,
            ICadService cadService,
            ICadBookOnStateViewModel bookOnState, 
            CadMonitorFilterViewModel filter)
        {
            _logger = logger;
            _uiContext = uiContext;
            _pendingMonitorAreasTransaction = cadService.CurrentSession.PendingMonitorAreasTransaction;
            BookOnState = bookOnState;
            Filter = filter;
            // Subscribed here, not in Initialize, so status changes are tracked from construction
            // onward.
            _pendingMonitorAreasTransaction.StatusChanged += PendingMonitorAreasTransactionOnStatusChanged;
        }

        public override void Initialize(Core.Mapping.ViewModels.MapContext.IMapContext mapContext)
        {
            base.Initialize(mapContext);
            Incidents = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentsViewModel, IMapContext>(mapContext);
            Units = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadUnitsViewModel, IMapContext>(mapContext);

            // Runs only after both lists exist, since it reads their layers.
            UpdateLayerVisibility();

            Incidents.InitialiseFilter(Filter);
            Units.InitialiseFilter(Filter);

            // The incidents list starts as the selected sub-list.
            Incidents.IsSelected = true;
        }

        public override string AutomationId => "MonitorTab";
        public override string Title => 
            Properties.Resources.Cad_MonitorTabTitle;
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

        public IReadOnlyCollection<ICadMonitorItem> GetSelectedItems()
        {
            // Merges the selections of both lists into one collection.
            return Incidents.GetSelectedItems().CombineSelection(Units.GetSelectedItems());
        }

        private void PendingMonitorAreasTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            IsUpdating = _pendingMonitorAreasTransaction.IsInProgress;
        }

        protected override void OnIsSelectedChanged()
        {
            UpdateLayerVisibility();
        }

        private void UpdateLayerVisibility()
        {
            // Both layers follow this tab's own selection.
            Incidents.Incidents.UpdateDesiredVisibility(IsSelected);
            Units.Units.UpdateDesiredVisibility(IsSelected);
        }

        public override void Destroy()
        {
            // Unsubscribes first, then destroys both lists and the filter.
            base.Destroy();
            _pendingMonitorAreasTransaction.StatusChanged -= PendingMonitorAreasTransactionOnStatusChanged;
            Incidents.Destroy();
            Units.Destroy();
            Filter.Destroy();
        }
    }
}
