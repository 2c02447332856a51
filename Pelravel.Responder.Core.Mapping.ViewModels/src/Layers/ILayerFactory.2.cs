/*
 * Creates runtime map layers, either synchronously from a basemap layer config entry or
 * asynchronously from a map layer description.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers
{
    public interface ILayerFactory
    {
        Layer CreateLayer(UwmConfig.BasemapLayer dtoLayer);
        Task<Layer> CreateLayerAsync(IMapLayer layer);
    }
}
