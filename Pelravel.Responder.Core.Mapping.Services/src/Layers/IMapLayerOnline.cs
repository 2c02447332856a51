/*
 * A layer described by the map configuration service, with its full specification.
 */
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.Services.Layers
{
    public interface IMapLayerOnline : IMapLayer
    {
        /// <summary>
        /// Whether to really show the layer in a widget, if shown at all.
        /// </summary>
        bool IsHiddenInWidget { get; }

        /// <summary>
        /// Access to the full config spec of the layer.
        /// </summary>
        LayerDto LayerSpec { get; }
    }
}
