/*
 * Opens the feature-layer dialog through the UI context's dialog service and hands it the map
 * controller that it reads and updates.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Navigation;

public static class NavigationExtensions
{
    public static void OpenSetFeatureLayersDialog(this IUiContext uiContext, IMapController controller)
    {
        // This key must match the one SetFeatureLayersDialog.OnShown reads.
        var param = new NavigationParameters
        {
            ["Controller"] = controller
        };

        uiContext.DialogService.Show<SetFeatureLayersDialog>(param);
    }
}
