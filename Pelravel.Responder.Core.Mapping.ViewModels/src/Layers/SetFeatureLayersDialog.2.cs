/*
 * Dialog for choosing which feature layers the map shows. When shown, it reads the map controller
 * passed under the "Controller" key, preselects the layers that controller currently shows, and
 * allows confirming only while the layers service reports layers available. State changes from the
 * service are handled through the UI dispatcher. When new layers arrive, the list is rebuilt and
 * the current selection is kept. Confirming hands the non-null selected layers to the controller's
 * feature layer controller, and Destroy unsubscribes from the service.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers
{
    public class SetFeatureLayersDialog : BaseMultiSelectionDialogViewModel<IMapLayer>, IDestructible
    {
        private readonly IMapLayersService _layersService;
        private readonly IUiContext _uiContext;
        private IMapController _mapController;
        private ActionCommand _refreshLayersCommand;
        private bool _layerUpdateAvailable;

        public SetFeatureLayersDialog(IMapLayersService layersService, IUiContext uiContext, ILogger<SetFeatureLayersDialog> logger) : base(Resources.Map_SetFeatureLayers, logger)
        {
            _layersService = layersService;
            _uiContext = uiContext;

            // The subscription is made in the constructor, so the dialog receives state changes
            // even before it is shown, and it lasts until Destroy.
            _layersService.StateChanged += LayersServiceOnLayersRefreshed;
        }

        public bool LayerUpdateAvailable
        {
            get => _layerUpdateAvailable;
            set
            {
                if (SetProperty(ref _layerUpdateAvailable, value))
                {
                    // CanConfirm reads this flag, so the command is asked to re-evaluate whenever
                    // the flag changes.
                    ConfirmCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);
            _mapController = p.Get<IMapController>("Controller");
            // The initial selection comes from the controller read just above, so that read must
            // come first.
            UpdateItems(_mapController.FeatureLayerController.SelectedLayers, false);
            LayerUpdateAvailable = _layersService.State == MapLayersServiceState.LayersAvailable;
        }

        private void LayersServiceOnLayersRefreshed(object sender, MapLayersServiceState state)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                if (state == MapLayersServiceState.LayersAvailable)
                {
                    // Rebuilds the list from the refreshed service layers, carrying over the
                    // layers currently ticked.
                    UpdateItems(Items.Where(x => x.IsSelected).Select(y => y.Value),true);
                    LayerUpdateAvailable = true;
                }
                else
                {
                    LayerUpdateAvailable = false;
                }
            });
        }

        /// <summary>
        /// The sorted set orders layers by their default comparison and drops any that compare
        /// equal.
        /// </summary>
        protected override IEnumerable<IMapLayer?> AllItems => _layersService.Layers.ToImmutableSortedSet();

        protected override bool CanConfirm()
        {
            return base.CanConfirm() && LayerUpdateAvailable;
        }

        public override bool ShowAll => true;
        public override string AllLabel => Resources.Map_AllFeatureLayers;

        protected override string ItemLabel(IMapLayer value)
        {
            // Appends the runtime type name of the layer's spec; for example, a layer named Roads
            // shows as "Roads (SpecTypeName)".
            return value.Name + " (" + value.LayerSpec.GetType().Name + ")";
        }

        protected override bool IsEnabled(IMapLayer value)
        {
            // Feeds the base class's per-item enabled state from the layer's IsSupported flag.
            return value.IsSupported;
        }

        public ActionCommand RefreshLayersCommand =>
            _refreshLayersCommand ?? (_refreshLayersCommand = new ActionCommand(RefreshLayers));

        private void RefreshLayers()
        {
            // Only requests a refresh; the outcome comes back later through the StateChanged
            // handler.
            _layersService.RequestLayersRefresh();
        }

        protected override void ConfirmPressed(IEnumerable<IMapLayer> selectedItems)
        {
            // Hands over the selection as a list with null entries removed.
            _mapController.FeatureLayerController.ShowLayers(selectedItems.ToNonNullList());
        }

        public void Destroy()
        {
            _layersService.StateChanged -= LayersServiceOnLayersRefreshed;
        }
    }
}
