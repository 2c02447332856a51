/*
 * Immutable description of a named icon with fill and border colours, size and anchor placement.
 * Its value equality lets MapGraphicItemViewModel skip setting an icon that has not changed.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public struct CobaltMapIconDefinition : ICobaltMapIconDefinition, IEquatable<CobaltMapIconDefinition>
{
    /// <summary>
    /// Short form: a transparent border of thickness 0, size 56, centred.
    /// </summary>
    public CobaltMapIconDefinition(
        string iconName,
        MapIconColour fillColour)
        : this(iconName, fillColour, MapIconColour.Transparent(), 0, CommonMapIconSizes.DefaultIconSize, MapIconPlacement.Center)
    {
    }

    public CobaltMapIconDefinition(
        string iconName,
        MapIconColour fillColour,
        MapIconColour borderColour,
        int borderThickness,
        double iconSize = CommonMapIconSizes.DefaultIconSize,
        MapIconPlacement placement = MapIconPlacement.Center)
    {
        IconName = iconName;
        FillColour = fillColour;
        BorderColour = borderColour;
        BorderThickness = borderThickness;
        IconSize = iconSize;
        Placement = placement;
    }

    public string IconName { get; }
    
    public double IconSize { get; }
    public int BorderThickness { get; }
    public MapIconColour BorderColour { get; }
    public MapIconColour FillColour { get; }
    public MapIconPlacement Placement { get; }

    public bool Equals(CobaltMapIconDefinition other)
    {
        // All six fields take part. Icon names compare case-sensitively, and IconSize goes through
        // object.Equals, so two NaN sizes compare equal.
        return IconName == other.IconName &&
               BorderThickness == other.BorderThickness &&
               BorderColour.Equals(other.BorderColour) &&
               FillColour.Equals(other.FillColour) &&
               Placement == other.Placement &&
               Equals(IconSize, other.IconSize);
    }

    public override bool Equals(object? obj)
    {
        return obj is CobaltMapIconDefinition other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Uses the same six fields as Equals, so equal values hash alike.
        return HashCode.Combine(IconName, BorderThickness, BorderColour, FillColour, IconSize, Placement);
    }
}
