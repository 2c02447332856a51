/*
 * A latitude and longitude pair stored as doubles; both keys are required, and neither value is
 * range-checked.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public class GeoPoint
{
    [JsonProperty("latitude", Required = Required.Always)]
    public double Latitude { get; set; }

    [JsonProperty("longitude", Required = Required.Always)]
    public double Longitude { get; set; }
}
