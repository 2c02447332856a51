/*
 * Defines a condition on the children of the list at listPath, with a required nested condition, a
 * required match mode and optional min and max bounds. The nested condition is interface-typed, so
 * condition specs can nest to any depth.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class ListChildrenConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.ListChildren;

        [JsonProperty("condition", Required = Required.Always)]
        public IConditionSpec ConditionSpec { get; set; }

        [JsonProperty("listPath", Required = Required.Always)]
        public string ListPath { get; set; }

        [JsonProperty("match", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ListChildrenConditionMatch Match { get; set; }

        /// <summary>
        /// Both bounds are nullable, stay null when absent and are omitted on write when null; this
        /// class does not require any range or order between them.
        /// </summary>
        [JsonProperty ("min", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Min { get; set; }

        [JsonProperty ("max", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Max { get; set; }
    }
}
