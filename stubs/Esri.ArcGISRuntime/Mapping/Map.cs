/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a map: its basemap,
 * operational layers, road networks, scale limits and load status. Nothing is drawn or fetched;
 * a retried load completes at once and reports Loaded.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

namespace Esri.ArcGISRuntime.Mapping;

public class Map
{
    public Map(SpatialReference spatialReference)
    {
        SpatialReference = spatialReference;
    }

    internal Map(Basemap basemap)
    {
        Basemap = basemap;
    }

    public event EventHandler<LoadStatusEventArgs>? LoadStatusChanged;

    public SpatialReference? SpatialReference { get; }

    public Basemap? Basemap { get; set; }

    public LayerCollection OperationalLayers { get; } = new();

    public IReadOnlyList<TransportationNetworkDataset> TransportationNetworks { get; } = [];

    public double MinScale { get; set; }

    public double MaxScale { get; set; }

    public Viewpoint? InitialViewpoint { get; set; }

    public LoadStatus LoadStatus { get; private set; } = LoadStatus.NotLoaded;

    public Task RetryLoadAsync()
    {
        if (LoadStatus != LoadStatus.Loaded)
        {
            LoadStatus = LoadStatus.Loaded;
            LoadStatusChanged?.Invoke(this, new LoadStatusEventArgs(LoadStatus));
        }

        return Task.CompletedTask;
    }
}
