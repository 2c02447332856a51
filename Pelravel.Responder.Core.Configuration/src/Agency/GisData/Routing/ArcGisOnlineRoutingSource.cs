/*
 * A routing source entry whose type and tracker are both required and read as enum member names.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;

public class ArcGisOnlineRoutingSource : IRoutingSource
{
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public RoutingSourceType Type { get; set; }

    [JsonProperty("tracker", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public Tracker Tracker { get; set; }
}
