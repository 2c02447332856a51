/*
 * Describes how a map icon is drawn: icon, background and color strings, a border shape, an
 * optional exterior ring and badge with their own color and shape, and a voice modifier flag, plus
 * the two shape enums.
 */
using Pelravel.Responder.Core.Configuration.Models.Geography;

namespace Pelravel.Responder.Cad.Services.UnitLocations
{
    public interface IIconDefinition
    {
        string Icon { get; }
        string IconBackground { get; }
        string IconColor { get; }

        IconBorderShape BorderShape { get; }

        public bool DisplayExteriorRing { get; }

        public string ExteriorRingColor { get; }

        public bool DisplayBadge { get; }
        public IconBadgeShape BadgeShape { get; }

        public string BadgeColor { get; }
        public bool VoiceModifier { get; }
    }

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
}
