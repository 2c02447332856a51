/*
 * Centres the map on the location service's initial location at a scale of 8000. When no initial
 * location is known, the viewpoint is left unchanged.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class MapExtensions
{
	public static void SetMapInitialLocation(this IMapController controller)
	{
		GeoCoordinate? mapInitialLocation = controller.LocationDisplayController.LocationService.GetMapInitialLocation();
		if (mapInitialLocation.HasValue)
		{
			controller.ViewpointController.SetMapCenterAndScale(mapInitialLocation.Value, ViewpointConstants.MapCentreScale);
		}
	}
}
