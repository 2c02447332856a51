/*
 * Wraps one gateway suggestion, keeping the raw match for building the verify request and exposing
 * its display text.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis
{
    public class GisSuggestAddressResult : GisAddressResultBase, IGisSuggestAddressResult
    {
        /// <summary>
        /// Passes false in the slot where a verified result passes its Verified flag.
        /// </summary>
        public GisSuggestAddressResult(AddressSuggestMatch match)
            : base(match.Address, match.State, match.City, match.ZipCode, match.LocationName, match.LocationMark, false)
        {
            Match = match;
            AddressMatch = match.AddressMatch;
        }
        
        public AddressSuggestMatch Match { get; }
        
        public string? AddressMatch { get; }

        public override string? ToString() => AddressMatch;
    }
}
