/*
 * Describes a comparison condition as JSON: a required path and operator, plus an optional second
 * path and an optional literal value to compare with. Type defaults to Comparison, so instances
 * built in code need not set it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class ComparisonConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.Comparison;

        [JsonProperty("path", Required = Required.Always)]
        public string Path { get; set; }

        [JsonProperty("operator", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ComparisonConditionOperator Operator { get; set; }

        /// <summary>
        /// Both optional fields may be absent on read and are written as explicit nulls when unset.
        /// </summary>
        [JsonProperty("path2", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Path2 { get; set; }

        [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Value { get; set; }
    }
}
