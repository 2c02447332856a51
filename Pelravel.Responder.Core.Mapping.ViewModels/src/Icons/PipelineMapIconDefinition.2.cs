/*
 * Describes a composite map icon: a coloured shape with a tinted image on it, a border flag, and
 * optional highlight, alert and voice modifiers. It is an immutable value compared field by field
 * across all ten fields, and its hash is built from the same fields, so equal definitions hash
 * alike.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons
{
    public readonly struct PipelineMapIconDefinition : IEquatable<PipelineMapIconDefinition>, IPipelineMapIconDefinition
    {
        /// <summary>
        /// Only the shape, the shape colour, the image and the image colour are required. The
        /// modifiers default to off, their colours default to a MapIconColour whose Hex is null,
        /// and the border defaults to on.
        /// </summary>
        public PipelineMapIconDefinition(
            PipelineMapIconShape shape,
            MapIconColour shapeColour,
            string image,
            MapIconColour imageColour,
            bool highlight = false,
            MapIconColour highlightColour = default,
            bool alertModifier = false,
            MapIconColour alertModifierColour = default,
            bool voiceModifier = false,
            bool border = true)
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
        /// <summary>
        /// A definition is usable only when an image name is set, so a default-constructed value
        /// reports false.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(Image);

        public bool Equals(PipelineMapIconDefinition other)
        {
            // Colours compare by their hex text through MapIconColour's == operator, so two
            // default colours are equal to each other.
            return Shape == other.Shape && ShapeColour == other.ShapeColour && ImageColour == other.ImageColour &&
                   Image == other.Image && Border == other.Border && Highlight == other.Highlight &&
                   HighlightColour == other.HighlightColour && AlertModifier == other.AlertModifier &&
                   AlertModifierColour == other.AlertModifierColour && VoiceModifier == other.VoiceModifier;
        }

        public override bool Equals(object? obj)
        {
            return obj is PipelineMapIconDefinition other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Adds exactly the fields that Equals checks, which keeps equal values at equal
            // hashes. HashCode.Combine has overloads for at most eight values, so ten fields go
            // through the incremental builder.
            var hash = new HashCode();
            hash.Add(ShapeColour);
            hash.Add(ImageColour);
            hash.Add(Shape);
            hash.Add(Image);
            hash.Add(Border);
            hash.Add(Highlight);
            hash.Add(HighlightColour);
            hash.Add(AlertModifier);
            hash.Add(AlertModifierColour);
            hash.Add(VoiceModifier);
            return hash.ToHashCode();
        }
    }
}
