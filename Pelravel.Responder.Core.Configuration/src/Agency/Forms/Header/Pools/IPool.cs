/*
 * Contract for a form header pool; the JSON "type" string "static" or "choose" selects StaticPool
 * or ChoosePool.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;

using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

[JsonConverter(typeof(JsonSubtypes), "type")]
[KnownSubType(typeof(StaticPool), "static")]
[KnownSubType(typeof(ChoosePool), "choose")]
public interface IPool
{
    /// <summary>
    /// Mirrors the "type" discriminator values.
    /// </summary>
    PoolType Type { get; }
}
