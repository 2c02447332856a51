/*
 * Immutable value holding coordinates and options for a reverse lookup; the lookup type defaults
 * to Address and the agency key to null when callers omit them.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public struct GisLookupRequest
{
    /// <summary>
    /// Because this is a struct, default(GisLookupRequest) skips this constructor and leaves both
    /// coordinates at zero.
    /// </summary>
    public GisLookupRequest(double latitude, double longitude, bool lookupBoundaries,
        GisLocationRequestLookupType locationRequestLookupType = GisLocationRequestLookupType.Address, string cadAgencyKey = null)
    {
        this.Latitude = latitude;
        this.Longitude = longitude;
        this.LookupBoundaries = lookupBoundaries;
        this.LocationRequestLookupType = locationRequestLookupType;
        this.CadAgencyKey = cadAgencyKey;
    }

    public double Latitude { get; }

    public double Longitude { get; }

    public bool LookupBoundaries { get; }

    public GisLocationRequestLookupType LocationRequestLookupType { get; }
    public string CadAgencyKey { get; }
}
