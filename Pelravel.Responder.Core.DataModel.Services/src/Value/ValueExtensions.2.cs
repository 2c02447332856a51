/*
 * Converts GIS address verification results into AddressValue and GeoCoordinate values. Every
 * AddressValue built here is marked verified, and a null result gives null.
 */
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

public static class ValueExtensions
{
    public static AddressValue ToAddressValue(this IGisVerifyAddressResult result)
    {
        // This overload leaves the CAD area, sector and beat keys null.
        return result == null 
            ? null 
            : new AddressValue(
                result.Address, 
                result.City, 
                result.State, 
                result.ZipCode, 
                result.LocationName, 
                result.LocationMark, 
                isVerified: true, 
                result.ToGeoCoordinate(), 
                result.Jurisdiction, 
                result.ReportingDistrict
            );
    }

    public static AddressValue ToAddressValue(this IGisVerifyAddressResult result, IGisCadBoundary cadBoundary)
    {
        // The boundary is read before result is checked, so cadBoundary must not be null even when
        // result is.
        return result.ToAddressValue(cadBoundary.AreaKey, cadBoundary.SectorKey, cadBoundary.BeatKey);
    }

    public static AddressValue ToAddressValue(this IGisVerifyAddressResult result, string areaKey, string sectorKey, string beatKey)
    {
        // The keys arrive as area, sector, beat, but the constructor takes area, beat, sector,
        // hence beatKey before sectorKey below.
        return result == null 
            ? null 
            : new AddressValue(
                result.Address, 
                result.City, 
                result.State, 
                result.ZipCode, 
                result.LocationName, 
                result.LocationMark, 
                isVerified: true, 
                result.ToGeoCoordinate(), 
                result.Jurisdiction, 
                result.ReportingDistrict,
                areaKey, 
                beatKey, 
                sectorKey
            );
    }

    public static GeoCoordinate? ToGeoCoordinate(this IGisVerifyAddressResult result)
    {
        // Null when result is null or either coordinate is missing. A coordinate is built only
        // when both Lat and Lng have values.
        return result is not { Lat: not null, Lng: not null } 
            ? null 
            : new GeoCoordinate(result.Lat.Value, result.Lng.Value);
    }
}
