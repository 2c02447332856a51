/*
 * Maps nullable border shapes from both the streaming display icon and the incident icon models
 * onto the app's single IconBorderShape, so markers from either source share one shape set.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.UnitLocations;

public static class IconBorderShapeExtensions
{
	public static IconBorderShape ToBorderShape(this DisplayIconBorderShape? shape)
	{
		if (!shape.HasValue)
		{
			// A missing shape draws as a circle, the same fallback the switch uses for unknown
			// values.
			return IconBorderShape.Circle;
		}

		return shape.Value switch
		{
			DisplayIconBorderShape.Circle => IconBorderShape.Circle,
			DisplayIconBorderShape.Diamond => IconBorderShape.Diamond,
			DisplayIconBorderShape.Triangle => IconBorderShape.Triangle,
			DisplayIconBorderShape.Hexagon => IconBorderShape.Hexagon,
			DisplayIconBorderShape.Site => IconBorderShape.Site,
			DisplayIconBorderShape.Square => IconBorderShape.Square,
			_ => IconBorderShape.Circle
		};
	}

	public static IconBorderShape ToBorderShape(this IncidentIconBorderShape? shape)
	{
		if (!shape.HasValue)
		{
			return IconBorderShape.Circle;
		}

		// Same mapping as the display-icon overload; a member added to IncidentIconBorderShape
		// without a case here becomes Circle.
		return shape.Value switch
		{
			IncidentIconBorderShape.Circle => IconBorderShape.Circle,
			IncidentIconBorderShape.Diamond => IconBorderShape.Diamond,
			IncidentIconBorderShape.Triangle => IconBorderShape.Triangle,
			IncidentIconBorderShape.Hexagon => IconBorderShape.Hexagon,
			IncidentIconBorderShape.Site => IconBorderShape.Site,
			IncidentIconBorderShape.Square => IconBorderShape.Square,
			_ => IconBorderShape.Circle
		};
	}
}
