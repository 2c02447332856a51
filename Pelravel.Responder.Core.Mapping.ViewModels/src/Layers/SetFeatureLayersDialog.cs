/*
 * Multi-selection dialog for choosing which feature layers the map shows. OnShown takes the map
 * controller from the navigation parameters and preselects the layers it already shows, and
 * confirming hands the chosen layers back to that controller. The dialog listens to the layers
 * service for the instance's lifetime, rebuilds the list on each successful refresh, and allows
 * confirmation only while the last refresh succeeded. Destroy must be called to drop that
 * subscription.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using JetBrains.Annotations;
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

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public class SetFeatureLayersDialog : BaseMultiSelectionDialogViewModel<IMapLayer>, IDestructible
{
    private readonly IMapLayersService _layersService;
    private readonly IUiContext _uiContext;

    /// <summary>
    /// Null until OnShown runs, and ConfirmPressed relies on it being set.
    /// </summary>
    private IMapController? _mapController;

    private ActionCommand? _refreshLayersCommand;

    private bool _layerUpdateAvailable;

    public SetFeatureLayersDialog(IMapLayersService layersService, IUiContext uiContext, ILogger<SetFeatureLayersDialog> logger)
        : base(Resources.Map_SetFeatureLayers, logger)
    {
        _layersService = layersService;
        _uiContext = uiContext;

        _layersService.StateChanged += LayersServiceOnLayersRefreshed;
    }

    public bool LayerUpdateAvailable
    {
        get => _layerUpdateAvailable;
        set
        {
            // SetProperty returns true only on a real change, so the confirm button re-evaluates
            // only then.
            if (SetProperty(ref _layerUpdateAvailable, value))
            {
                ConfirmCommand.RaiseCanExecuteChanged();
            }
        }
    }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        _mapController = p.Get<IMapController>("Controller");
        UpdateItems(_mapController.FeatureLayerController.SelectedLayers, false);

        // Covers a service that had already succeeded before the dialog opened.
        LayerUpdateAvailable = _layersService.State == MapLayersServiceState.Initialized;
    }

    private void LayersServiceOnLayersRefreshed(object? sender, MapLayersServiceState state)
    {
        // Item and flag updates run through the UI context's dispatch service.
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            if (state == MapLayersServiceState.Initialized)
            {
                // Update the items but keep the selection
                UpdateItems(Items.Where(x => x.IsSelected).Select(y => y.Value), true);
                LayerUpdateAvailable = true;
                return;
            }

            // Any state other than Initialized disables confirmation.
            LayerUpdateAvailable = false;
        });
    }

    /// <summary>
    /// Sorted with the default comparer for IMapLayer, so layers that compare equal appear once.
    /// </summary>
    protected override IEnumerable<IMapLayer> AllItems => _layersService.Layers.ToImmutableSortedSet();

    protected override bool CanConfirm()
    {
        return base.CanConfirm() && LayerUpdateAvailable;
    }

    public override bool ShowAll => true;

    public override string AllLabel => Resources.Map_AllFeatureLayers;

    protected override string ItemLabel(IMapLayer value)
    {
        // The layer's own list label: an online layer named Roads whose spec class is TileSpec shows
        // as "Roads (TileSpec)".
        return value.Label;
    }

    protected override bool IsEnabled(IMapLayer value)
    {
        return value.IsSupported;
    }

    [PublicAPI]
    public ActionCommand RefreshLayersCommand => _refreshLayersCommand ?? (_refreshLayersCommand = new ActionCommand(RefreshLayers));

    private void RefreshLayers()
    {
        // Only requests a refresh; the result comes back through StateChanged.
        _layersService.RequestLayersRefresh();
    }

    protected override void ConfirmPressed(IEnumerable<IMapLayer> selectedItems)
    {
        _mapController!.FeatureLayerController.ShowLayers(selectedItems.ToNonNullList());
    }

    public void Destroy()
    {
        _layersService.StateChanged -= LayersServiceOnLayersRefreshed;
    }
}
