/*
 * Suggestion batch with an error flag and a read-only suggestion collection.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisSuggestedAddressResults
{
    bool HasError { get; }

    IReadOnlyCollection<IGisSuggestAddressResult> Suggestions { get; }
}
