/*
 * An optional area and primary point for the agency's map; either may be absent, so both can be
 * null after reading.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public class Location
{
    [JsonProperty("boundingBox", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public BoundingBox? BoundingBox { get; set; } = null!;

    [JsonProperty("primary", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public GeoPoint? Primary { get; set; } = null!;
}
