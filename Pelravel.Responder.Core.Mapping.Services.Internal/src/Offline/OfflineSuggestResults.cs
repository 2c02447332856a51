/*
 * Holds the suggestion list handed to suggest callbacks. One factory wraps each locator result in
 * order and the other gives an empty list.
 */
using Esri.ArcGISRuntime.Tasks.Geocoding;
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Offline;

public class OfflineSuggestResults : IGisSuggestedAddressResults
{
    public bool HasError { get; init; }
    /// <summary>
    /// Both factories always assign a list, so instances built through them never hold null here.
    /// </summary>
    public IReadOnlyCollection<IGisSuggestAddressResult> Suggestions { get; init; } = null!;

    public static IGisSuggestedAddressResults FromError()
    {
        return new OfflineSuggestResults
        {
            Suggestions = [],
            HasError = true
        };
    }

    public static IGisSuggestedAddressResults FromResults(IReadOnlyList<SuggestResult> results)
    {
        return new OfflineSuggestResults
        {
            Suggestions = results.Select(r => new OfflineSuggestResult(r)).ToList(),
            HasError = false
        };
    }
}
