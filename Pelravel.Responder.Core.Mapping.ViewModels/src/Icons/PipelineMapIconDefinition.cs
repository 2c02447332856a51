/*
 * Immutable value describing a layered marker: a shape with its colour, an image drawn on it with
 * its own colour, and optional border, highlight, alert and voice modifiers, plus a size. Equality
 * and hashing cover every field, so two definitions built from the same arguments are
 * interchangeable in change checks and as dictionary keys.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public readonly struct PipelineMapIconDefinition : IEquatable<PipelineMapIconDefinition>, IPipelineMapIconDefinition
{
    /// <summary>
    /// The default highlight and alert colours have a null Hex, so their IsValid is false unless a
    /// colour is passed.
    /// </summary>
    public PipelineMapIconDefinition(
        PipelineMapIconShape shape,
        MapIconColour shapeColour,
        string image,
        MapIconColour imageColour,
        bool highlight = false,
        MapIconColour highlightColour = new MapIconColour(),
        bool alertModifier = false,
        MapIconColour alertModifierColour = new MapIconColour(),
        bool voiceModifier = false,
        bool border = true,
        double iconSize = CommonMapIconSizes.DefaultIconSize)
    {
        Shape = shape;
        Image = image;
        ShapeColour = shapeColour;
        ImageColour = imageColour;
        Border = border;
        Highlight = highlight;
        HighlightColour = highlightColour;
        AlertModifier = alertModifier;
        AlertModifierColour = alertModifierColour;
        VoiceModifier = voiceModifier;
        IconSize = iconSize;
    }
    
    public PipelineMapIconShape Shape { get; }
    public MapIconColour ShapeColour { get; }
    public string Image { get; }
    public MapIconColour ImageColour { get; }
    public bool Border { get; }

    public bool Highlight { get; }
    public MapIconColour HighlightColour { get; }

    public bool VoiceModifier { get; }

    public bool AlertModifier { get; }
    public MapIconColour AlertModifierColour { get; }
    
    public double IconSize { get; }

    /// <summary>
    /// Depends only on Image; shape and colours are not checked.
    /// </summary>
    public bool IsValid => !string.IsNullOrWhiteSpace(Image);

    public bool Equals(PipelineMapIconDefinition other)
    {
        // Colours compare through MapIconColour's == on their Hex text, and IconSize uses
        // object.Equals, so NaN equals NaN.
        return Shape == other.Shape && ShapeColour == other.ShapeColour && ImageColour == other.ImageColour &&
               Image == other.Image && Border == other.Border && Highlight == other.Highlight &&
               HighlightColour == other.HighlightColour && AlertModifier == other.AlertModifier &&
               AlertModifierColour == other.AlertModifierColour && VoiceModifier == other.VoiceModifier &&
               Equals(IconSize, other.IconSize);
    }

    public override bool Equals(object? obj)
    {
        return obj is PipelineMapIconDefinition other && Equals(other);
    }

    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(ShapeColour);
        hash.Add(ImageColour);
        // The shape enum is hashed through its int value, and the field list matches Equals.
        hash.Add((int)Shape);
        hash.Add(Image);
        hash.Add(Border);
        hash.Add(Highlight);
        hash.Add(HighlightColour);
        hash.Add(AlertModifier);
        hash.Add(AlertModifierColour);
        hash.Add(VoiceModifier);
        hash.Add(IconSize);
        return hash.ToHashCode();
    }
}
