/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: an address locator read
 * from an offline map package, with its suggestion and geocode results. The stand-in reads no
 * locator data, so every search finds nothing.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Tasks.Geocoding;

public class LocatorTask
{
    private LocatorTask()
    {
    }

    public Task<IReadOnlyList<SuggestResult>> SuggestAsync(string searchText, CancellationToken cancellationToken) =>
        Task.FromResult<IReadOnlyList<SuggestResult>>([]);

    public Task<IReadOnlyList<GeocodeResult>> GeocodeAsync(SuggestResult suggestResult, CancellationToken cancellationToken) =>
        Task.FromResult<IReadOnlyList<GeocodeResult>>([]);

    public Task<IReadOnlyList<GeocodeResult>> ReverseGeocodeAsync(MapPoint location, CancellationToken cancellationToken) =>
        Task.FromResult<IReadOnlyList<GeocodeResult>>([]);
}

public class SuggestResult
{
    private SuggestResult(string label)
    {
        Label = label;
    }

    public string Label { get; }
}

public class GeocodeResult
{
    private GeocodeResult(string label, MapPoint? displayLocation)
    {
        Label = label;
        DisplayLocation = displayLocation;
    }

    public string Label { get; }

    public MapPoint? DisplayLocation { get; }
}
