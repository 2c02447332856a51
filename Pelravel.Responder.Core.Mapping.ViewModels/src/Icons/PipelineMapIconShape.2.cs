/*
 * Lists the base shapes a pipeline map icon can be drawn as.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons
{
    public enum PipelineMapIconShape
    {
        Circle,
        Hexagon,
        Triangle,
        House,
        Rectangle,
        Rhomb
    }
}
