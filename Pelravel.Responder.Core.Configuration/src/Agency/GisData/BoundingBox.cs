/*
 * A rectangular map area given by its north-east and south-west corners, both of which the JSON
 * must supply.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public class BoundingBox
{
    [JsonProperty("northEast", Required = Required.Always)]
    public GeoPoint NorthEast { get; set; } = null!;

    [JsonProperty("southWest", Required = Required.Always)]
    public GeoPoint SouthWest { get; set; } = null!;
}
