/*
 * Flattens a verified gateway address into coordinates, jurisdiction, reporting district and CAD
 * boundaries, alongside the shared address fields.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis
{
    public class GisVerifyAddressResult : GisAddressResultBase, IGisVerifyAddressResult
    {
        /// <summary>
        /// Reads MatchLocation without a null check; MostRelevantAddress only passes matches whose
        /// MatchLocation is set.
        /// </summary>
        public GisVerifyAddressResult(VerifiedAddressMatch match) : this(match.MatchLocation, match.Verified)
        {
            
        }
        
        public GisVerifyAddressResult(VerifiedAddress address, bool? isVerified)
            : base(address.Address, address.State, address.City, address.ZipCode, address.Commonplace, address.LocationMark, isVerified)
        {
            // Latitude comes from Y and longitude from X.
            Lat = address.Y;
            Lng = address.X;
            // Both stay null when the address has no Boundaries.
            Jurisdiction = address.Boundaries?.Jurisdiction;
            ReportingDistrict = address.Boundaries?.ReportingDistrict;
            // Each CAD boundary is wrapped in a GisCadBoundary and copied into a new list.
            AddressCadBoundaries = address.CadBoundaries.ToNonNull()
                .Select(x => new GisCadBoundary(x))
                .ToList();
        }

        public double? Lat { get; }

        public double? Lng { get; }

        public string? Jurisdiction { get; }

        public string? ReportingDistrict { get; }

        public IReadOnlyCollection<IGisCadBoundary> AddressCadBoundaries { get; }
    }
}
