/*
 * One entry of a ChoosePool: a condition paired with the name of the pool type to use when that
 * condition matches.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;

/// <summary>
/// The JsonProperty on PoolTypeName sets no Required value, so a missing or null "poolType" is
/// accepted and leaves it null.
/// </summary>
public class PoolConditionSpec
{
    /// <summary>
    /// The condition to check if a form should be issued for a different pool type.
    /// </summary>
    [JsonProperty("condition", Required = Required.DisallowNull)]
    public IConditionSpec Condition { get; set; } = null!;

    /// <summary>
    /// The pool type to use if the condition matches.
    /// </summary>
    [JsonProperty("poolType")]
    public string PoolTypeName { get; set; } = null!;
}
