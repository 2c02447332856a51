/*
 * Builds an ArcGIS Basemap from an IBasemap: an entry with an EsriId becomes a built-in style, and
 * any other entry becomes an empty basemap filled with layers from its FullDto, each created
 * through ILayerFactory.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BasemapFactory : IBasemapFactory
{
    private readonly ILayerFactory _layerFactory;
    
    public BasemapFactory(ILayerFactory layerFactory)
    {
        _layerFactory = layerFactory;
    }

    /// <summary>
    /// Null and empty ids both count as non-Esri and take the layer path.
    /// </summary>
    private static bool IsEsriBasemap(IBasemap basemap) => !string.IsNullOrEmpty(basemap.EsriId);

    public Basemap CreateBasemap(IBasemap basemap)
    {
        Basemap arcGisBasemap;
        if (IsEsriBasemap(basemap))
        {
            arcGisBasemap = new Basemap(basemap.ToBasemapStyle());
        }
        else
        {
            arcGisBasemap = new Basemap();
            // Layers are added in ascending Order, so Orders 2, 0, 1 produce BaseLayers in the
            // order 0, 1, 2.
            basemap.FullDto.Layers.OrderBy(x => x.Order)
                .ForEach(x =>  AddBaseLayerAsync(arcGisBasemap, x));
        }

        return arcGisBasemap;
    }

    private void AddBaseLayerAsync(Basemap arcGisBasemap, BasemapLayer dtoLayer)
    {
        Esri.ArcGISRuntime.Mapping.Layer layer = _layerFactory.CreateLayer(dtoLayer);
        // A layer the factory returns as null is skipped.
        if (layer != null)
        {
            arcGisBasemap.BaseLayers.Add(layer);
        }
    }
}
