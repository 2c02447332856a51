/*
 * Defines the shape enums and the icon description used to draw a unit marker. A marker has a
 * glyph with background and color, a border shape, an optional exterior ring and an optional
 * badge.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System.Collections.Immutable;

namespace Pelravel.Responder.App.Services.Cad.UnitLocations
{
    public enum IconBorderShape
    {
        Circle,
        Diamond,
        Triangle,
        Hexagon,
        Site,
        Square
    }

    public enum IconBadgeShape
    {
        Circle,
        PlayButton
    }

    public interface IIconDefinition
    {
        string Icon { get; }
        string IconBackground { get; }
        string IconColor { get; }
        IconBorderShape BorderShape { get; }
        /// <summary>
        /// The ring's display flag and its color are given as a pair.
        /// </summary>
        bool DisplayExteriorRing { get; }
        string ExteriorRingColor { get; }
        /// <summary>
        /// The badge's display flag, shape and color form one group.
        /// </summary>
        bool DisplayBadge { get; }
        IconBadgeShape BadgeShape { get; }
        string BadgeColor { get; }
        bool VoiceModifier { get; }
    }
}
