/*
 * The numbers 0 to 5 are the lookup keys, so a new shape must take a fresh value, such as 6.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

/// <summary>
///     Defines the shape used in the outline of the pipeline.
///     Do not change the order of the components. The actual values are used within Labyrinth to look up
///     .. the required images for pipeline icons.
/// </summary>
public enum PipelineMapIconShape
{
    Circle = 0,

    Hexagon = 1,

    Triangle = 2,

    House = 3,

    Rectangle = 4,

    Rhomb = 5,

    ZENRAVELIncidentIcon = 6,

    ZENRAVELUnitIcon = 7,

    Square = 8,

    Starburst = 9,

    Seal = 10,

    Pentagon = 11
}
