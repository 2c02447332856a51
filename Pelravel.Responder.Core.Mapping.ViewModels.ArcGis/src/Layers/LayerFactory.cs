/*
 * Builds ArcGIS Runtime layers from the app's layer configuration. Basemap entries are mapped
 * synchronously by their type. Map layers are dispatched by interface: online layers are created
 * asynchronously with the caller's cancellation token, while offline and group layers are copied
 * from an ArcGIS layer they already hold. Private builders turn typed configuration objects into
 * raster, feature, tiled and scene layers and apply popup settings; for scene layers the portal
 * item is looked up first.
 */
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Mapping.Popups;
using Esri.ArcGISRuntime.Portal;
using Esri.ArcGISRuntime.Rasters;
using Microsoft.Extensions.Logging;
using UwmConfig = Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Linq;
using System.Threading;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers {
    public partial class LayerFactory : ILayerFactory {
        private readonly ILogger<LayerFactory> _logger;

        public LayerFactory(ILogger<LayerFactory> logger) {
            _logger = logger;
        }

        public Layer CreateLayer(UwmConfig.BasemapLayer dtoLayer) {
            // Only OpenStreetMap and Tile produce a layer; every other type gives null, so callers
            // have to check the result.
            return dtoLayer.Type switch {
                UwmConfig.BasemapLayerType.OpenStreetMap => new OpenStreetMapLayer(),
                UwmConfig.BasemapLayerType.Tile => new ArcGISTiledLayer(dtoLayer.GetUri()),
                UwmConfig.BasemapLayerType.VectorTileCached => null,
                UwmConfig.BasemapLayerType.MapServer => null,
                _ => null,
            };
        }

        public async Task<Layer> CreateLayerAsync(IMapLayer layer, CancellationToken cancellationToken) {
            switch (layer) {
            case IMapLayerOnline online:
                return await CreateOnlineLayerAsync(online, cancellationToken);
            case IMapLayerOffline offline:
                // Clone returns a new layer, so the ArcGIS layer held by the entry is never handed
                // out itself.
                return offline.ArcGisLayer.Clone();
            case IMapGroupLayer groupLayer:
                return groupLayer.ArcGisLayer.Clone();
            default:
                // Any other IMapLayer implementation throws instead of returning null.
                throw new NotSupportedException("Map layer type not supported!");
            }
        }

        /// <summary>
        /// Picks the builder by the type of the layer's specification; a specification with no
        /// builder gives null.
        /// </summary>
        private static async Task<Layer> CreateOnlineLayerAsync(IMapLayerOnline online, CancellationToken cancellationToken) =>
            online.LayerSpec switch {
                UwmConfig.ImageryLayerDto spec => CreateImageryLayer(spec),
                UwmConfig.FeatureLayerDto spec => CreateFeatureLayer(spec),
                UwmConfig.TileLayerDto spec => CreateTileLayer(spec),
                UwmConfig.SceneLayerDto spec => await CreateSceneLayerAsync(spec, cancellationToken),
                _ => null,
            };

        private static RasterLayer CreateImageryLayer(UwmConfig.ImageryLayerDto spec) =>
            new RasterLayer(new ImageServiceRaster(spec.GetUri())) {
                // A missing IsPopupEnabled setting leaves popups off; the feature and tiled
                // builders use the same default.
                IsPopupEnabled = spec.IsPopupEnabled ?? false,
                PopupDefinition = CreatePopupDefinition(),
            };

        private static FeatureLayer CreateFeatureLayer(UwmConfig.FeatureLayerDto spec) {
            var layer = new FeatureLayer(spec.GetUri()) {
                LabelsEnabled = spec.LabelsVisible,
                RefreshInterval = spec.GetRefreshInterval(),
                IsPopupEnabled = spec.IsPopupEnabled ?? false,
                PopupDefinition = CreatePopupDefinition(),
            };
            // Each mapping pair splits into a field name and a label, so ("ADDR", "Address") adds
            // a popup field ADDR labelled Address; a repeated name is added a second time.
            if (spec.FieldMappings is not null) {
                foreach (var (original, alias) in spec.FieldMappings) {
                    layer.PopupDefinition.Fields.Add(new PopupField {
                        FieldName = original,
                        Label = alias,
                    });
                }
            }
            return layer;
        }

        private static ArcGISTiledLayer CreateTileLayer(UwmConfig.TileLayerDto spec) {
            var layer = new ArcGISTiledLayer(spec.GetUri());
            // Applies the popup setting to each sublayer once the new layer has loaded its sublayers.
            layer.Loaded += (sender, args) => layer.Sublayers.ForEach(s => s.IsPopupEnabled = spec.IsPopupEnabled ?? false);
            return layer;
        }

        private static PopupDefinition CreatePopupDefinition() =>
            new PopupDefinition {
                Description = "Test description",
                Title = "Test title",
            };

        private static async Task<ArcGISSceneLayer> CreateSceneLayerAsync(UwmConfig.SceneLayerDto spec, CancellationToken cancellationToken) =>
            new ArcGISSceneLayer(await GetPortalItemAsync(spec, cancellationToken));

        private static async Task<PortalItem> GetPortalItemAsync(UwmConfig.PortalItemLayerDto spec, CancellationToken cancellationToken) {
            // Connects to the portal at the configured URL, then searches for the configured item
            // id; both calls honour cancellation.
            var portal = await ArcGISPortal.CreateAsync(spec.PortalItem.GetUri(), cancellationToken);
            var queryResult = await portal.FindItemsAsync(PortalQueryParameters.CreateForItemsWithId(spec.PortalItem.Id), cancellationToken);
            // First throws InvalidOperationException when no item matches the id.
            return queryResult.Results.First();
        }
    }
}
