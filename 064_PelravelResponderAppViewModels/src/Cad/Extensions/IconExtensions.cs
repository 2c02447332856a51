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
	public static PipelineMapIconDefinition ToMapIconDefinition(this IIconDefinition info, double iconSize = 56.0)
	{
		// The outline is always drawn, the badge text is the voice modifier, and the size defaults
		// to 56.
		return new PipelineMapIconDefinition(shape: info.BorderShape.ToMapIconShape(), backgroundColor: MapIconColour.FromWebHex(info.IconBackground), icon: info.Icon, iconColor: MapIconColour.FromWebHex(info.IconColor), exteriorRingVisible: info.DisplayExteriorRing, exteriorRingColor: MapIconColour.FromWebHex(info.ExteriorRingColor), badgeVisible: info.DisplayBadge, badgeColor: MapIconColour.FromWebHex(info.BadgeColor), badgeText: info.VoiceModifier, outlineVisible: true, size: iconSize);
	}

	public static PipelineMapIconShape ToMapIconShape(this IconBorderShape borderShape)
	{
		// Some shapes change name on the way: Asterisk draws a starburst, Heptagon a hexagon and
		// HomeBase a pentagon. Any value not listed here throws.
		return borderShape switch
		{
			IconBorderShape.Square => PipelineMapIconShape.Square, 
			IconBorderShape.Asterisk => PipelineMapIconShape.Starburst, 
			IconBorderShape.Seal => PipelineMapIconShape.Seal, 
			IconBorderShape.Heptagon => PipelineMapIconShape.Hexagon, 
			IconBorderShape.HomeBase => PipelineMapIconShape.Pentagon, 
			IconBorderShape.Circle => PipelineMapIconShape.Circle, 
			_ => throw new ArgumentOutOfRangeException("borderShape", borderShape, null), 
		};
	}
}
