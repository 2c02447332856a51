/*
 * Serial pool spec that selects among named pool types. It pairs a default pool type name with an
 * ordered list of PoolConditionSpec entries.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;

/// <summary>
/// ConditionalPoolTypes starts as an empty collection and rejects an explicit null. A spec without
/// "conditionalPoolTypes" therefore still has an empty list, not null.
/// </summary>
public class ChoosePool : IPool
{
    /// <summary>
    /// The type of pool to allocate a serial/ticket for by default (unless one of the conditions matches).
    /// </summary>
    /// <example>
    /// "defaultPoolType": "Autorep"
    /// </example>
    [JsonProperty("defaultPoolType", Required = Required.DisallowNull)]
    public string DefaultPoolTypeName { get; set; } = null!;

    /// <summary>
    /// The list of pool types to allocate a serial/ticket for, if a condition is matched. They will be checked in order, and the first match will be used.
    /// </summary>
    [JsonProperty("conditionalPoolTypes", Required = Required.DisallowNull)]
    public ICollection<PoolConditionSpec> ConditionalPoolTypes { get; set; } = new Collection<PoolConditionSpec>();

    /// <summary>
    /// Defaults to Choose, unlike StaticPool, whose Type has no initializer; a JSON "type" value
    /// can still overwrite it.
    /// </summary>
    [JsonProperty("type", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public PoolType Type { get; set; } = PoolType.Choose;
}
