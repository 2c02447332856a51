/*
 * Opens the feature layer dialog for a given map controller. The controller is passed under the
 * "Controller" key that SetFeatureLayersDialog.OnShown reads back, so the key strings in both
 * places must match.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Navigation
{
    public static class NavigationExtensions
    {
        public static void OpenSetFeatureLayersDialog(this IUiContext uiContext, IMapController controller)
        {
            var parameters = new NavigationParameters
            {
                ["Controller"] = controller
            };

            uiContext.DialogService.Show<SetFeatureLayersDialog>(parameters);
        }
    }
}
