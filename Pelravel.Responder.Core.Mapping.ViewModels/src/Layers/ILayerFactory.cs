/*
 * Turns layer descriptions into Esri Layer objects: basemap entries synchronously, and IMapLayer
 * entries through an awaitable call.
 */
using Esri.ArcGISRuntime.Mapping;

using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface ILayerFactory
{
    Layer CreateLayer(BasemapLayer dtoLayer);

    Task<Layer> CreateLayerAsync(IMapLayer layer, CancellationToken cancellationToken = default);
}
