/*
 * Verified address result that adds optional coordinates, jurisdiction, reporting district and
 * boundary key sets.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisVerifyAddressResult : IGisAddressResultBase
{
    double? Lat { get; }

    double? Lng { get; }

    string Jurisdiction { get; }

    string ReportingDistrict { get; }

    IReadOnlyCollection<IGisCadBoundary> AddressCadBoundaries { get; }
}
