/*
 * Translates an icon definition from the unit-location service into the map's icon definition,
 * converting the web hex colours and the border shape.
 */
using System;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class IconExtensions
{
	public static PipelineMapIconDefinition ToMapIconDefinition(this IIconDefinition info, double iconSize = CommonMapIconSizes.DefaultIconSize)
	{
		// The border is always drawn, the voice modifier is passed on, and the size defaults to 56.
		return new PipelineMapIconDefinition(info.BorderShape.ToMapIconShape(), MapIconColour.FromWebHex(info.IconBackground), info.Icon, MapIconColour.FromWebHex(info.IconColor), info.DisplayExteriorRing, MapIconColour.FromWebHex(info.ExteriorRingColor), info.DisplayBadge, MapIconColour.FromWebHex(info.BadgeColor), info.VoiceModifier, true, iconSize);
	}

	public static PipelineMapIconShape ToMapIconShape(this IconBorderShape borderShape)
	{
		// Some shapes change name on the way: Diamond draws a rhomb and Site a pentagon. Any value
		// not listed here throws.
		return borderShape switch
		{
			IconBorderShape.Square => PipelineMapIconShape.Square, 
			IconBorderShape.Diamond => PipelineMapIconShape.Rhomb, 
			IconBorderShape.Triangle => PipelineMapIconShape.Triangle, 
			IconBorderShape.Hexagon => PipelineMapIconShape.Hexagon, 
			IconBorderShape.Site => PipelineMapIconShape.Pentagon, 
			IconBorderShape.Circle => PipelineMapIconShape.Circle, 
			_ => throw new ArgumentOutOfRangeException("borderShape", borderShape, null), 
		};
	}
}
