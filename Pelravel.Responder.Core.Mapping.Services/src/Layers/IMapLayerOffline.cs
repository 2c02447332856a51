/*
 * A layer taken from the loaded offline map package.
 */
using Esri.ArcGISRuntime.Mapping;

namespace Pelravel.Responder.Core.Mapping.Services.Layers
{
    public interface IMapLayerOffline : IMapLayer
    {
        /// <summary>
        /// The map engine's layer from the package.
        /// </summary>
        Layer ArcGisLayer { get; }
    }
}
