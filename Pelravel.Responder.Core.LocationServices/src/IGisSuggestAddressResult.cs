/*
 * Suggestion result that adds the matched address text to the shared fields.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisSuggestAddressResult : IGisAddressResultBase
{
    string AddressMatch { get; }
}
