/*
 * Defines an Empty condition on one required path. Unlike the get-only Type properties elsewhere,
 * this Type has a setter, so a type value in the JSON replaces the Empty default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class EmptyConditionSpec : IConditionSpec
    {
        [JsonProperty("path", Required = Required.Always)]
        public string Path { get; set; }

        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.Empty;
    }
}
