/*
 * Describes an icon built from a shape and an image, with an optional border, highlight, voice
 * modifier and alert modifier, most of which carry their own colour.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public interface IPipelineMapIconDefinition : IMapIconDefinition
{
    PipelineMapIconShape Shape { get; }

    MapIconColour ShapeColour { get; }

    string Image { get; }

    MapIconColour ImageColour { get; }

    bool Border { get; }

    bool Highlight { get; }

    MapIconColour HighlightColour { get; }

    bool VoiceModifier { get; }

    bool AlertModifier { get; }

    MapIconColour AlertModifierColour { get; }

    bool IsValid { get; }
}
