/*
 * Hosts the incidents and units sub-tabs, hands both of them the one CadMonitorFilterViewModel,
 * and mirrors the session's pending monitor-area transaction into IsUpdating. The child tabs exist
 * only after Initialize, so the selection, display-type and GetSelectedItems paths need it to have
 * run first. Tab selection drives the desired visibility of both map layers, and the display type
 * is copied down to both children. Destroy unhooks the transaction and destroys the children
 * before the shared filter, which this class owns.
 */
using Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using System.Collections.Generic;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor
{
    public class MonitorTabViewModel : BaseMonitorTabViewModel,
                                       IContainBookOnState,
                                       ICadMapItemCollection<ICadMonitorMapItem>
    {
        private readonly IPendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
        private bool _isUpdating;

        public MonitorTabViewModel(ILogger<MonitorTabViewModel> logger,
                                   IUiContext uiContext,
                                   ICadService cadService,
                                   ICadBookOnStateViewModel bookOnState,
                                   CadMonitorFilterViewModel filter)
            : base(logger, uiContext)
        {
            // The transaction object is read once, from the session that is current at
            // construction.
            _pendingMonitorAreasTransaction = cadService.CurrentSession.PendingMonitorAreasTransaction;
            BookOnState = bookOnState;
            Filter = filter;
            _pendingMonitorAreasTransaction.StatusChanged += PendingMonitorAreasTransactionOnStatusChanged;
        }

        public override void Initialize(IMapContext mapContext, INavigationContext navigationContext)
        {
            base.Initialize(mapContext, navigationContext);
            // Creating the incidents tab runs its Initialize, which starts its incident
            // subscription before InitialiseFilter below supplies the filter.
            Incidents = _uiContext.ParameterizedViewModelFactory.CreateViewModel<IncidentsTabViewModel, IMapContext, INavigationContext>(mapContext, navigationContext);
            Units = _uiContext.ParameterizedViewModelFactory.CreateViewModel<UnitsTabViewModel, IMapContext, INavigationContext>(mapContext, navigationContext);
            UpdateLayerVisibility();
            Incidents.InitialiseFilter(Filter);
            Units.InitialiseFilter(Filter);
            // Makes incidents the sub-tab shown first.
            Incidents.IsSelected = true;
        }

        public override string AutomationId => "MonitorTab";

        public override string Title => Resources.Cad_MonitorTabTitle;

        public override string Icon => "IconFilterSm";

        public IncidentsTabViewModel Incidents { get; private set; }

        public UnitsTabViewModel Units { get; private set; }

        public CadMonitorFilterViewModel Filter { get; }

        public ICadBookOnStateViewModel BookOnState { get; }

        public bool IsUpdating
        {
            get => _isUpdating;
            set => SetProperty(ref _isUpdating, value);
        }

        public IReadOnlyCollection<ICadMonitorMapItem> GetSelectedItems()
        {
            // Each child's GetSelectedItems also syncs its own SelectedItem when it has at most
            // one selection.
            return Incidents.GetSelectedItems().CombineSelection(Units.GetSelectedItems());
        }

        private void PendingMonitorAreasTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            // SetProperty raises a change notification only when the in-progress flag actually
            // flips.
            IsUpdating = _pendingMonitorAreasTransaction.IsInProgress;
        }

        protected override void OnIsSelectedChanged()
        {
            UpdateLayerVisibility();
        }

        private void UpdateLayerVisibility()
        {
            // Both layers are wanted on the map only while this tab is selected, and the same flag
            // goes to each.
            Incidents.Incidents.UpdateDesiredVisibility(IsSelected);
            Units.Units.UpdateDesiredVisibility(IsSelected);
        }

        protected override void OnDisplayTypeChanged()
        {
            base.OnDisplayTypeChanged();
            Incidents.DisplayType = DisplayType;
            Units.DisplayType = DisplayType;
        }

        public override void Destroy()
        {
            base.Destroy();
            _pendingMonitorAreasTransaction.StatusChanged -= PendingMonitorAreasTransactionOnStatusChanged;
            Incidents.Destroy();
            Units.Destroy();
            // The filter is destroyed last, after the incidents tab has detached its FilterChanged
            // handler in its own Destroy.
            Filter.Destroy();
        }
    }
}
