/*
 * Applies a required nested condition through a required list-item choice path. Type is get-only
 * and fixed at ReferencedListItem. The nested condition is read from the "condition" key into
 * ConditionSpec.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class ReferencedListItemConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; } = ConditionType.ReferencedListItem;

        [JsonProperty("listItemChoicePath", Required = Required.Always)]
        public string ListItemChoicePath { get; set; }

        [JsonProperty("condition", Required = Required.Always)]
        public IConditionSpec ConditionSpec { get; set; }
    }
}
