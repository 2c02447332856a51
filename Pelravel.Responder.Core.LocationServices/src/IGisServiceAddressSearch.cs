/*
 * Callback-style suggestion search that hands results to an action and cancels through Cancel.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisServiceAddressSearch : IDisposable
{
    Task GetSuggestedAddressesAsync(GisAddressRequest request,
        Action<IGisSuggestedAddressResults> successAction);

    void Cancel();
}
