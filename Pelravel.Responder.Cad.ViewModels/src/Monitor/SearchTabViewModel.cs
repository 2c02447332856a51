/*
 * Search tab that hosts two sub-tabs on one map context: an incident and unit search, and an
 * address search. Initialize passes this tab to both as their parent, so their map layers are
 * shown or hidden by this tab's selection and not by their own. The incident and unit search
 * starts as the selected sub-tab, and it is the only one that supplies selected map items.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Core.DataModel.Search;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using IMapContext = Pelravel.Responder.Core.Mapping.ViewModels.MapContext.IMapContext;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public class SearchTabViewModel : BaseMonitorTabViewModel, ICadMonitorItemCollection
    {
        private readonly IncidentsAndUnitsSearchTabViewModel _incidentsAndUnitsSearchTabViewModel;
        private readonly AddressSearchTabViewModel _addressSearchTabViewModel;
        public SearchTabViewModel(
            IncidentsAndUnitsSearchTabViewModel incidentsAndUnitsSearchTabViewModel,
            AddressSearchTabViewModel addressSearchTabViewModel)
        {
            _incidentsAndUnitsSearchTabViewModel = incidentsAndUnitsSearchTabViewModel;
            _addressSearchTabViewModel = addressSearchTabViewModel;
        }

        public override void Initialize(Core.Mapping.ViewModels.MapContext.IMapContext mapContext)
        { 
            base.Initialize(mapContext);
            // Both sub-tabs must be initialized before the visibility update below reads their
            // state.
            _incidentsAndUnitsSearchTabViewModel.Initialize(mapContext, this);
            _addressSearchTabViewModel.Initialize(mapContext, this);
            
            _incidentsAndUnitsSearchTabViewModel.IsSelected = true;
            UpdateLayerVisibility();
        }

        public override string AutomationId => "MonitorSearchTab";
        public override string Title => 
            Properties.Resources.Cad_MonitorSearchTabTitle;
        public override string Icon => "IconSearch";

        /// <summary>
        /// Yields the incident and unit search first, then the address search.
        /// </summary>
        public IEnumerable<BaseMonitorTabViewModel> Tabs
        {
            get
            {
                yield return _incidentsAndUnitsSearchTabViewModel;
                yield return _addressSearchTabViewModel;
            }
        }

        public IReadOnlyCollection<ICadMonitorItem> GetSelectedItems()
        {
            // Selected items come only from the incident and unit search.
            return _incidentsAndUnitsSearchTabViewModel?.GetSelectedItems();
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            // Each sub-tab reads this tab's IsSelected when it updates its layers.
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
