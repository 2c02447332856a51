/*
 * Callback-style verification and coordinate lookup that hand results to the success action, make
 * the agency key optional, and cancel through Cancel instead of a token.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisServiceAddressVerification : IDisposable
{
    Task VerifySuggestAddressAsync(IGisSuggestAddressResult suggestAddress, bool useLookupBoundary,
        Action<IGisVerifyAddressResult> successAction, string cadAgencyKey = null);

    Task LookupAddressForLocationAsync(GisLookupRequest locationRequest,
        Action<IGisVerifyAddressResult> successAction);

    void Cancel();
}
