/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the layer kinds the
 * program builds from a service address, a raster, a portal item or OpenStreetMap. Each holds its
 * source and settings; none fetches or draws anything.
 */
using Esri.ArcGISRuntime.Mapping.Popups;
using Esri.ArcGISRuntime.Portal;
using Esri.ArcGISRuntime.Rasters;

namespace Esri.ArcGISRuntime.Mapping;

public class FeatureLayer : Layer
{
    public FeatureLayer(Uri featureServiceUri)
    {
        Source = featureServiceUri;
    }

    public Uri Source { get; }

    public bool LabelsEnabled { get; set; }

    public TimeSpan RefreshInterval { get; set; }

    public bool IsPopupEnabled { get; set; }

    public PopupDefinition? PopupDefinition { get; set; }
}

public class ArcGISTiledLayer : Layer
{
    public ArcGISTiledLayer(Uri uri)
    {
        Source = uri;
    }

    public Uri Source { get; }

    /// <summary>
    /// The service's sublayers, known once the service is read; the stand-in reads none.
    /// </summary>
    public IReadOnlyList<ArcGISSublayer> Sublayers { get; } = [];
}

public class ArcGISSublayer
{
    public bool IsPopupEnabled { get; set; }
}

public class RasterLayer : Layer
{
    public RasterLayer(Raster raster)
    {
        Raster = raster;
    }

    public Raster Raster { get; }

    public bool IsPopupEnabled { get; set; }

    public PopupDefinition? PopupDefinition { get; set; }
}

public class ArcGISSceneLayer : Layer
{
    public ArcGISSceneLayer(PortalItem item)
    {
        Item = item;
    }

    public PortalItem Item { get; }
}

public class OpenStreetMapLayer : Layer
{
}
