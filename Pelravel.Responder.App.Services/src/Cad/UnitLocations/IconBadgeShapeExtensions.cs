/*
 * Maps the streaming badge shape onto the app's badge shape; a null value or any member without a
 * case falls back to Circle.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.UnitLocations;

public static class IconBadgeShapeExtensions
{
	public static IconBadgeShape ToBadgeShape(this DisplayIconBadgeShape? shape)
	{
		if (!shape.HasValue)
		{
			return IconBadgeShape.Circle;
		}

		return shape.Value switch
		{
			DisplayIconBadgeShape.Circle => IconBadgeShape.Circle,
			DisplayIconBadgeShape.PlayButton => IconBadgeShape.PlayButton,
			_ => IconBadgeShape.Circle
		};
	}
}
