/*
 * Converts icon definitions into pipeline map icon definitions. The border shape maps one-to-one
 * onto the map shape, and each colour is parsed from a web hex string through
 * MapIconColour.FromWebHex.
 */
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using System;

namespace Pelravel.Responder.Cad.ViewModels.Extensions
{
    public static class IconExtensions
    {
        public static PipelineMapIconDefinition ToMapIconDefinition(this IIconDefinition info)
        {
            // The fields are passed in order: shape, background colour, icon, icon colour,
            // exterior ring flag and colour, badge flag and colour, voice modifier, then a literal
            // true.
            return new PipelineMapIconDefinition(info.BorderShape.ToMapIconShape(),
                                                 MapIconColour.FromWebHex(info.IconBackground),
                                                 info.Icon,
                                                 MapIconColour.FromWebHex(info.IconColor),
                                                 info.DisplayExteriorRing,
                                                 MapIconColour.FromWebHex(info.ExteriorRingColor),
                                                 info.DisplayBadge,
                                                 MapIconColour.FromWebHex(info.BadgeColor),
                                                 info.VoiceModifier,
                                                 true
                                        );
        }

        public static PipelineMapIconShape ToMapIconShape(this IconBorderShape borderShape)
        {
            // Each border shape maps to the map shape of the same name. There are six cases.
            switch (borderShape)
            {
                case IconBorderShape.Circle:
                    return PipelineMapIconShape.Circle;
                case IconBorderShape.Triangle:
                    return PipelineMapIconShape.Triangle;
                case IconBorderShape.Square:
                    return PipelineMapIconShape.Square;
                case IconBorderShape.Diamond:
                    return PipelineMapIconShape.Diamond;
                case IconBorderShape.Pentagon:
                    return PipelineMapIconShape.Pentagon;
                case IconBorderShape.Hexagon:
                    return PipelineMapIconShape.Hexagon;
                default:
                    // Any other value, including a shape added to IconBorderShape later, throws,
                    // so every new member needs a case here.
                    throw new ArgumentOutOfRangeException(nameof(borderShape), borderShape, null);
            }
        }
    }
}
