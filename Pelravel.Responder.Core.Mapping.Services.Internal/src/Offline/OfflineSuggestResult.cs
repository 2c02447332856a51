/*
 * Adapts a locator suggestion to the app's address contract and keeps the raw SuggestResult for
 * later geocoding. Its label fills Address and AddressMatch, every other text field is empty, and
 * IsVerified is false.
 */
using Esri.ArcGISRuntime.Tasks.Geocoding;
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Offline;

public class OfflineSuggestResult(SuggestResult suggestResult) : IGisSuggestAddressResult
{
    public SuggestResult SuggestResult => suggestResult;
    public string Address => suggestResult.Label;
    public string AddressMatch => suggestResult.Label;
    public string State => string.Empty;
    public string City => string.Empty;
    public string ZipCode => string.Empty;
    public string LocationName => string.Empty;
    public string LocationMark => string.Empty;
    public bool IsVerified => false;
}
