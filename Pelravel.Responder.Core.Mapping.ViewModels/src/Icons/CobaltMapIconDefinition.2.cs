/*
 * Describes a map icon as an image name with fill and border colours and a border thickness. It is
 * an immutable value whose equality and hash both cover all four fields, so two definitions built
 * from the same inputs compare equal and hash alike. That lets them act as dictionary or set keys.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons
{
    public struct CobaltMapIconDefinition : ICobaltMapIconDefinition, IEquatable<CobaltMapIconDefinition>
    {
        public CobaltMapIconDefinition(string iconName, MapIconColour fillColour, MapIconColour borderColour,
            int borderThickness)
        {
            IconName = iconName;
            BorderThickness = borderThickness;
            BorderColour = borderColour;
            FillColour = fillColour;
        }

        /// <summary>
        /// Shorthand for a borderless icon: the border gets the transparent colour and a thickness
        /// of zero.
        /// </summary>
        public CobaltMapIconDefinition(string iconName, MapIconColour fillColour) : this(iconName, fillColour,
            MapIconColour.Transparent(), 0)
        {
        }

        public string IconName { get; }
        public int BorderThickness { get; }
        public MapIconColour BorderColour { get; }
        public MapIconColour FillColour { get; }

        public bool Equals(CobaltMapIconDefinition other)
        {
            // The name is compared with ordinal string equality, and the colours by their hex
            // text.
            return IconName == other.IconName && BorderThickness == other.BorderThickness &&
                   BorderColour.Equals(other.BorderColour) && FillColour.Equals(other.FillColour);
        }

        public override bool Equals(object? obj)
        {
            return obj is CobaltMapIconDefinition other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(IconName, BorderThickness, BorderColour, FillColour);
        }
    }
}
