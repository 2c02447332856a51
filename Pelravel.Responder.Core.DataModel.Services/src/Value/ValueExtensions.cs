/*
 * Turns a GIS verify-address result into an AddressValue that is always marked verified, and pulls
 * out its coordinate. The overload that takes a CAD boundary passes the boundary's keys to the
 * four-argument overload, and the one-argument overload leaves the keys null. Every overload
 * returns null for a null result.
 */
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value
{
    public static class ValueExtensions
    {
        public static AddressValue? ToAddressValue(this IGisVerifyAddressResult? result)
        {
            if (result == null)
            {
                return null;
            }

            // isVerified is always true, whatever the result holds.
            return new AddressValue(
                result.Address,
                result.City,
                result.State,
                result.ZipCode,
                result.LocationName,
                result.LocationMark,
                true,
                ToGeoCoordinate(result),
                result.Jurisdiction,
                result.ReportingDistrict);
        }

        public static AddressValue? ToAddressValue(this IGisVerifyAddressResult? result, IGisCadBoundary cadBoundary)
        {
            // cadBoundary is read while the arguments are evaluated, before the null check on
            // result, so a null boundary throws even when result is null.
            return ToAddressValue(result, cadBoundary.AreaKey, cadBoundary.BeatKey, cadBoundary.SectorKey);
        }

        public static AddressValue? ToAddressValue(
            this IGisVerifyAddressResult? result,
            string? areaKey,
            string? beatKey,
            string? sectorKey)
        {
            if (result == null)
            {
                return null;
            }

            // The keys go in area, beat, sector order, matching the constructor's parameters.
            return new AddressValue(
                result.Address,
                result.City,
                result.State,
                result.ZipCode,
                result.LocationName,
                result.LocationMark,
                true,
                ToGeoCoordinate(result),
                result.Jurisdiction,
                result.ReportingDistrict,
                areaKey,
                beatKey,
                sectorKey);
        }

        public static GeoCoordinate? ToGeoCoordinate(this IGisVerifyAddressResult? result)
        {
            // Both latitude and longitude must have values. For example, Lat 40.1 with a null Lng
            // gives null rather than a partial coordinate.
            return result?.Lat != null && result.Lng != null
                ? new GeoCoordinate(result.Lat.Value, result.Lng.Value)
                : null;
        }
    }
}
