/*
 * Centres the map on the location service's initial location, if it has one.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;

namespace Pelravel.Responder.Cad.ViewModels.Extensions
{
    public static class MapExtensions
    {
        public static void SetMapInitialLocation(this IMapController controller)
        {
            var initialLocation = controller.LocationDisplayController.LocationService.GetMapInitialLocation();

            // With no initial location, the viewpoint is left as it is.
            if (initialLocation != null)
            {
                controller.ViewpointController.SetMapCenterAndScale(initialLocation.Value, 8000);
            }
        }
    }
}
