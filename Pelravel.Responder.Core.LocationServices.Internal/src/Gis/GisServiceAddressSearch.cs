/*
 * Wraps the suggestion lookup with a per-request cancellation token from the base lookup class.
 * The success callback runs only when that token is still uncancelled after the lookup returns;
 * otherwise the results are dropped.
 */
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis
{
    public class GisServiceAddressSearch : BaseCancellableLookup, IGisServiceAddressSearch
    {
        private readonly IGisService _gisService;

        public GisServiceAddressSearch(IGisService gisService)
        {
            _gisService = gisService;
        }

        public async Task GetSuggestedAddressesAsync(GisAddressRequest request, Action<IGisSuggestedAddressResults> successAction)
        {
            var token = NewRequestCancellationToken();
            var suggestions = await _gisService.GetSuggestedAddressesAsync(request, token);

            if (!token.IsCancellationRequested)
            {
                successAction(suggestions);
            }
        }
    }
}
