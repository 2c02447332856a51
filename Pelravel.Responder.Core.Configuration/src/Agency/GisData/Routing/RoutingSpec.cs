/*
 * A required list of routing sources; each element is an interface and needs polymorphic
 * deserialization.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;

public class RoutingSpec
{
    [JsonProperty("sources", Required = Required.Always)]
    public List<IRoutingSource> Sources { get; set; } = null!;
}
