/*
 * Wraps address verification and coordinate lookup with a per-request cancellation token from the
 * base lookup class. The callback is invoked only if that token was not cancelled by the time the
 * result arrives.
 */
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis
{
    public class GisServiceAddressVerification : BaseCancellableLookup, IGisServiceAddressVerification
    {
        private readonly IGisService _gisService;

        public GisServiceAddressVerification(IGisService gisService)
        {
            _gisService = gisService;
        }

        public async Task VerifySuggestAddressAsync(IGisSuggestAddressResult suggestAddress, bool useLookupBoundary, Action<IGisVerifyAddressResult?> successAction, string? cadAgencyKey = null)
        {
            var token = NewRequestCancellationToken();
            var verify = await _gisService.VerifySuggestAddressAsync(suggestAddress, useLookupBoundary, cadAgencyKey, token);

            if (!token.IsCancellationRequested)
            {
                successAction(verify);
            }
        }

        public async Task LookupAddressForLocationAsync(GisLookupRequest locationRequest, Action<IGisVerifyAddressResult?> successAction)
        {
            var token = NewRequestCancellationToken();

            try
            {
                // Waits 400 ms before calling the gateway; cancelling the token during the wait
                // throws out of Task.Delay, so neither the lookup nor the callback runs.
                await Task.Delay(TimeSpan.FromMilliseconds(400), token);
                var verify = await _gisService.LookupAddressForLocationAsync(locationRequest, token);

                // Cancellation after the wait is swallowed inside the service, which returns null,
                // so this check is what keeps that null from reaching the callback.
                if (!token.IsCancellationRequested)
                {
                    successAction(verify);
                }
            }
            catch (TaskCanceledException)
            {
                // Debounce not completed, keep waiting
            }
        }
    }
}
