/*
 * Wraps one map from an opened mobile map package into the app's own basemap and layer types.
 * CreateOfflineMapAsync is the only way to build one. It converts each operational layer,
 * recursing into group layers, and wraps a clone of the package basemap as a single offline
 * basemap. It also keeps the first transportation network for routing checks. Every layer is
 * cloned before wrapping.
 */
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Layers;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Offline;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Offline;

public class OfflineMap : IOfflineMap
{
    private OfflineMap(
        IReadOnlyCollection<IBasemap> baseMaps,
        IReadOnlyCollection<IMapLayer> layers,
        TransportationNetworkDataset networkDataset
    )
    {
        Basemaps = baseMaps;
        Layers = layers;
        NetworkDataset = networkDataset;
    }

    public IReadOnlyCollection<IBasemap> Basemaps { get; }

    public IReadOnlyCollection<IMapLayer> Layers { get; }

    public TransportationNetworkDataset NetworkDataset { get; }

    public static async Task<OfflineMap> CreateOfflineMapAsync(Map map)
    {
        var layers = await CreateLayersAsync(map.OperationalLayers);

        List<IBasemap> basemaps = [
            new OfflineBasemap(map.Basemap.Clone())
        ];

        // Null when the map has no transportation network, which HasValidMapForRouting on the
        // manager reads as no offline routing.
        var networkDataset = map.TransportationNetworks.FirstOrDefault();

        return new OfflineMap(basemaps, layers, networkDataset);
    }

    private static async Task<List<IMapLayer>> CreateLayersAsync(LayerCollection layers)
    {
        var mapLayers = new List<IMapLayer>();
        // Top-level layers are numbered from 1000 in collection order, so the third layer gets
        // index 1002.
        var index = 1000;

        foreach (var layer in layers)
        {
            var mapLayer = await CreateLayerAsync(layer, index);
            mapLayers.Add(mapLayer);
            index++;
        }

        return mapLayers;
    }

    private static async Task<IMapLayer> CreateLayerAsync(Layer layer, int index)
    {
        layer = layer.Clone();

        // Legend infos are read from the clone. A layer counts as having a legend only if
        // ShowInLegend is set and at least one entry comes back.
        var legendInfos = await layer.GetLegendInfosAsync();
        var hasLegend = layer.ShowInLegend && legendInfos is {Count: >0};

        if (layer is GroupLayer groupLayer)
        {
            var groupIndex = index;
            var childLayers = new List<IMapLayer>();
            foreach (var childLayer in groupLayer.Layers)
            {
                var mapLayer = await CreateLayerAsync(childLayer, index);
                childLayers.Add(mapLayer);
                index++;
            }

            return new MapGroupLayer(groupLayer, childLayers, groupIndex, hasLegend);
        }

        return new MapLayerOffline(layer, index, hasLegend);
    }
}
