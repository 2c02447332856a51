/*
 * Awaitable GIS operations that suggest addresses for typed input, verify a chosen suggestion, and
 * look up an address from coordinates; each takes a cancellation token.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisService
{
    Task<IGisSuggestedAddressResults> GetSuggestedAddressesAsync(GisAddressRequest request,
        CancellationToken cancellationToken);

    Task<IGisVerifyAddressResult> VerifySuggestAddressAsync(IGisSuggestAddressResult suggestAddress,
        bool useLookupBoundary, string cadAgencyKey, CancellationToken cancellationToken);

    Task<IGisVerifyAddressResult> LookupAddressForLocationAsync(GisLookupRequest locationRequest,
        CancellationToken cancellationToken);
}
