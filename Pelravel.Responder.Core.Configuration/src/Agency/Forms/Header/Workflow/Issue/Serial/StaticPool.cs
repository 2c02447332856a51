/*
 * Serial pool spec that always names one pool type to allocate from.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;

public class StaticPool : IPool
{
    /// <summary>
    /// Has no initializer, so Type comes only from JSON; a StaticPool built in code keeps
    /// PoolType's zero value.
    /// </summary>
    [JsonProperty("type", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public PoolType Type { get; set; }

    /// <summary>
    /// The type of pool to allocate ticket number from.
    /// </summary>
    /// <example>
    /// "poolType": "Autorep"
    /// </example>
    [JsonProperty("poolType", Required = Required.DisallowNull)]
    public string PoolTypeName { get; set; } = null!;
}
