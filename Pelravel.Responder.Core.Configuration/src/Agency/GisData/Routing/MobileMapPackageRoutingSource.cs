/*
 * A routing source that carries only its type; the MobileMapPackage default applies only to
 * instances built in code, because the JSON must still supply type.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;

public class MobileMapPackageRoutingSource : IRoutingSource
{
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public RoutingSourceType Type { get; set; } = RoutingSourceType.MobileMapPackage;
}
