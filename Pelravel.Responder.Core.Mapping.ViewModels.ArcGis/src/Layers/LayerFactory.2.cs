/*
 * Turns layer configuration into map engine layers. CreateLayer maps a basemap entry by its type,
 * and CreateLayerAsync picks a builder by the runtime type of the given layer object. Only the
 * scene builder is awaited, because it first looks up its portal item. The builders share one
 * popup definition factory and read the popup setting from the configuration, with popups off when
 * the setting is missing.
 */
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Mapping.Popups;
using Esri.ArcGISRuntime.Portal;
using Esri.ArcGISRuntime.Rasters;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using CoreServicesConfig = Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using static Pelravel.Responder.Infrastructure.Util.Extensions.IEnumerableExtensions;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

public class LayerFactory : ILayerFactory
{
    #region Public Methods
    
    #region Create <T>

    /// <summary>
    /// Only OpenStreetMap and SingleTile yield a layer. Tile, Vector and any other type give null,
    /// so callers have to check the result.
    /// </summary>
    public Layer CreateLayer(CoreServicesConfig.BasemapLayer dtoLayer)
    {
        switch (dtoLayer.Type)
        {
            case CoreServicesConfig.BasemapLayerType.OpenStreetMap:
                return new OpenStreetMapLayer();
            case CoreServicesConfig.BasemapLayerType.SingleTile:
                return new ArcGISTiledLayer(dtoLayer.GetUri());
            case CoreServicesConfig.BasemapLayerType.Tile:
                return null;
            case CoreServicesConfig.BasemapLayerType.Vector:
                return null;
            default:
                return null;
        }
    }

    /// <summary>
    /// The switch tests the layer object itself against the configuration types. An object that
    /// matches none of them gives null rather than an exception.
    /// </summary>
    public async Task<Layer> CreateLayerAsync(IMapLayer layer)
    {
        switch (layer)
        {
            case CoreServicesConfig.ImageryLayerDto spec:
                return CreateImageryLayer(spec);
            case CoreServicesConfig.FeatureLayerDto spec:
                return CreateFeatureLayer(spec);
            case CoreServicesConfig.TileLayerDto spec:
                return CreateTileLayer(spec);
            case CoreServicesConfig.SceneLayerDto spec:
                return await CreateSceneLayerAsync(spec);
            default:
                return null;
        }
    }

    #endregion

    #region Create Layer From Config
    
    static RasterLayer CreateImageryLayer(CoreServicesConfig.ImageryLayerDto spec) => new RasterLayer(new ImageServiceRaster(spec.GetUri()) )
    {
        // A null popup setting leaves popups off. The feature and tiled builders use the same
        // default.
        IsPopupEnabled = spec.IsPopupEnabled ?? false,
        PopupDefinition = CreatePopupDefinition()
    };

    static FeatureLayer CreateFeatureLayer(CoreServicesConfig.FeatureLayerDto spec)
    {
        var layer = new FeatureLayer(spec.GetUri())
        {
            LabelsEnabled = spec.LabelsVisible,
            RefreshInterval = spec.GetRefreshInterval(),
            IsPopupEnabled = spec.IsPopupEnabled ?? false,
            PopupDefinition = CreatePopupDefinition()
        };

        // Each pair adds one popup field, so ("ADDR", "Address") shows field ADDR labelled
        // Address. A null mapping adds no fields.
        if (spec.FieldMappings is { } fieldMappings)
        {
            foreach (var (fieldName, label) in fieldMappings)
            {
                layer.PopupDefinition.Fields.Add(new PopupField
                {
                    FieldName = fieldName,
                    Label = label
                });
            }
        }
        
        return layer;
    }

    static ArcGISTiledLayer CreateTileLayer(CoreServicesConfig.TileLayerDto spec)
    {
        var featureServiceLayer = new ArcGISTiledLayer(spec.GetUri());
        // Sublayers exist only once the layer has loaded, so the popup setting is applied to each
        // of them from the Loaded handler.
        featureServiceLayer.Loaded += (_, _) =>
            featureServiceLayer.Sublayers.ForEach((s) => s.IsPopupEnabled = spec.IsPopupEnabled ?? false);
        
        return featureServiceLayer;
    }
    
    /// <summary>
    /// Each call builds a new definition, so no two layers share one instance.
    /// </summary>
    static PopupDefinition CreatePopupDefinition() => new PopupDefinition
    {
        Description = "Test description",
        Title = "Test title"
    };

    static async Task<ArcGISSceneLayer> CreateSceneLayerAsync(CoreServicesConfig.SceneLayerDto spec)
    {
        var item = await GetPortalItemAsync(spec);

        return new ArcGISSceneLayer(item);
    }

    #endregion

    #region Portal

    static async Task<PortalItem> GetPortalItemAsync(CoreServicesConfig.PortalItemLayerDto spec)
    {
        // Connects to the portal at the configured address, then queries it for the configured
        // item id.
        var portal = await ArcGISPortal.CreateAsync(spec.PortalItem.GetUri());
        var portalQuery = PortalQueryParameters.CreateForItemsWithId(spec.PortalItem.Id);
        var portalResult = await portal.FindItemsAsync(portalQuery);

        // First throws InvalidOperationException when no item has that id, and the exception
        // reaches the caller.
        return portalResult.Results.First();
    }
    #endregion
    #endregion
}
