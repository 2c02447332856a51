/*
 * Turns a basemap view model into an Esri Basemap by one of three routes chosen from its model: a
 * built-in style when EsriId is set, a clone of an offline package basemap, or a stack of layers
 * built from an online configuration. The EsriId check comes first, so it takes precedence over
 * the model's type.
 */
using System;
using System.Linq;
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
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

    private static bool IsEsriBasemap(IBasemap basemap)
    {
        return !string.IsNullOrEmpty(basemap.EsriId);
    }
    
    public Basemap CreateBasemap(IBaseMapViewModel basemap)
    {
        if (IsEsriBasemap(basemap.Model))
        {
            return CreateEsriBasemap(basemap.Model);
        }

        // A model that has no EsriId and is neither offline nor online throws
        // NotSupportedException.
        return basemap.Model switch
        {
            IOfflineBasemap offlineBasemap => CreateOfflineBasemap(offlineBasemap),
            IOnlineBasemap onlineBasemap => CreateOnlineBasemap(onlineBasemap),
            _ => throw new NotSupportedException()
        };
    }

    private Basemap CreateEsriBasemap(IBasemap basemap)
    {
        return new Basemap(basemap.ToBasemapStyle());
    }

    private Basemap CreateOfflineBasemap(IOfflineBasemap offlineBasemap)
    {
        // Cloning gives the map a copy rather than the package's own Basemap instance.
        return offlineBasemap.Basemap.Clone();
    }

    private Basemap CreateOnlineBasemap(IOnlineBasemap onlineBasemap)
    {
        var arcGisBasemap = new Basemap();

        // Layers are added in ascending Order. Because later base layers draw above earlier ones,
        // the lowest Order ends up at the bottom.
        onlineBasemap.FullDto.Layers
            .OrderBy(x => x.Order)
            .ForEach(x => AddBaseLayer(arcGisBasemap, x));

        return arcGisBasemap;
    }

    private void AddBaseLayer(Basemap arcGisBasemap, Services.Internal.Generated.UwmConfig.BasemapLayer dtoLayer)
    {
        var layer = _layerFactory.CreateLayer(dtoLayer);

        // A layer the layer factory returns as null is skipped, and the rest of the basemap is
        // still built.
        if (layer != null)
            arcGisBasemap.BaseLayers.Add(layer);
    }
}
