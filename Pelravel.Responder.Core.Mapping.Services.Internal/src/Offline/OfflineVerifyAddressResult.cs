/*
 * Adapts a geocode or reverse-geocode result to the app's verified-address contract. Only the
 * label and the display location's latitude and longitude carry over. The other text fields are
 * empty, there are no CAD boundaries and IsVerified is false.
 */
using Esri.ArcGISRuntime.Tasks.Geocoding;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Offline;

public class OfflineVerifyAddressResult(GeocodeResult result) : IGisVerifyAddressResult
{
    public string Address => result.Label;
    public string State => string.Empty;
    public string City => string.Empty;
    public string ZipCode => string.Empty;
    public string LocationName => string.Empty;
    public string LocationMark => string.Empty;
    public bool IsVerified => false;
    public string Jurisdiction => string.Empty;
    public string ReportingDistrict => string.Empty;
    public double? Lat => _location?.Latitude;
    public double? Lng => _location?.Longitude;

    public IReadOnlyCollection<IGisCadBoundary> AddressCadBoundaries => [];

    /// <summary>
    /// Converted once at construction. A null conversion leaves both Lat and Lng null.
    /// </summary>
    private readonly GeoCoordinate? _location = result.DisplayLocation.ToGeoCoordinate();
}
