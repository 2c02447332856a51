/*
 * Pool configuration holding one pool type name and no conditions; Type has no default and comes
 * from the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;

public class StaticPool : IPool
{
  [JsonProperty("type", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public PoolType Type { get; set; }

  [JsonProperty("poolType", Required = Required.Always)]
  public string PoolTypeName { get; set; }
}
