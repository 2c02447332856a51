/*
 * Search monitor tab that hosts an incident and unit search and an address search on one map
 * context. Initialize hands both sub-tabs the map context and this tab as their parent, selects
 * the incident and unit search, then refreshes both sub-tabs' layer visibility. Each later
 * selection change on this tab repeats that refresh, and Destroy tears down this tab before both
 * sub-tabs.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class SearchTabViewModel : BaseMonitorTabViewModel
    {
        private readonly IncidentsAndUnitsSearchTabViewModel _incidentsAndUnitsSearchTabViewModel;
        private readonly AddressSearchTabViewModel _addressSearchTabViewModel;
        public SearchTabViewModel(IncidentsAndUnitsSearchTabViewModel incidentsAndUnitsSearchTabViewModel, AddressSearchTabViewModel addressSearchTabViewModel)
        {
            _incidentsAndUnitsSearchTabViewModel = incidentsAndUnitsSearchTabViewModel;
            _addressSearchTabViewModel = addressSearchTabViewModel;
        }

        public override void Initialize(IMapContext mapContext)
        {
            base.Initialize(mapContext);
            // Both sub-tabs are initialized before one is selected and before layer visibility is
            // refreshed, so neither step reaches an uninitialized sub-tab.
            _incidentsAndUnitsSearchTabViewModel.Initialize(mapContext, this);
            _addressSearchTabViewModel.Initialize(mapContext, this);

            _incidentsAndUnitsSearchTabViewModel.IsSelected = true;
            UpdateLayerVisibility();
        }
        public override string Title => Properties.Resources.Cad_MonitorSearchTabTitle;
        public override string Icon => "IconSearch";

        /// <summary>
        /// Yields the same two instances on every enumeration, incident and unit search first, then
        /// address search.
        /// </summary>
        public IEnumerable<BaseMonitorTabViewModel> Tabs
        {
            get
            {
                yield return _incidentsAndUnitsSearchTabViewModel;
                yield return _addressSearchTabViewModel;
            }
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            // Runs after the base class has handled the new selection state.
            UpdateLayerVisibility();
        }

        private void UpdateLayerVisibility()
        {
            _incidentsAndUnitsSearchTabViewModel.UpdateLayerVisibility();
            _addressSearchTabViewModel.UpdateLayerVisibility();
        }

        public override void Destroy()
        {
            base.Destroy();
            _incidentsAndUnitsSearchTabViewModel.Destroy();
            _addressSearchTabViewModel.Destroy();
        }

    }
}
