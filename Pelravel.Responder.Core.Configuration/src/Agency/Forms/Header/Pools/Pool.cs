/*
 * Configures a choosing pool: a default pool type name plus condition/pool-type pairs. Each
 * PoolConditionSpec ties one required condition to a pool type name.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;

public class ChoosePool : IPool
{
  [JsonProperty("type", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public PoolType Type { get; set; } = PoolType.Choose;

  [JsonProperty("defaultPoolType", Required = Required.Always)]
  public string DefaultPoolTypeName { get; set; }

  [JsonProperty("conditionalPoolTypes", Required = Required.Always)]
  public ICollection<PoolConditionSpec> ConditionalPoolTypes { get; set; } = new Collection<PoolConditionSpec>();
}

public class PoolConditionSpec
{
  [JsonProperty("condition", Required = Required.Always)]
  public IConditionSpec Condition { get; set; }

  /// <summary>
  /// Unlike its sibling keys this one is optional, so PoolTypeName may stay null.
  /// </summary>
  [JsonProperty("poolType")]
  public string PoolTypeName { get; set; }
}
