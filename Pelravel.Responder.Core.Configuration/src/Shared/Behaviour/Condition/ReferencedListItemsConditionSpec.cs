/*
 * Multi-item form of the referenced-list-item condition: it adds a required match mode and
 * optional min and max bounds to the choice path and nested condition. Type is get-only and stays
 * ReferencedListItems.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class ReferencedListItemsConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; } = ConditionType.ReferencedListItems;

        [JsonProperty("listItemChoicePath", Required = Required.Always)]
        public string ListItemChoicePath { get; set; }

        [JsonProperty("condition", Required = Required.Always)]
        public IConditionSpec ConditionSpec { get; set; }

        [JsonProperty("match", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReferencedListItemsMatch Match { get; set; }
        
        /// <summary>
        /// Both bounds are nullable, stay null when absent and are omitted on write when null; this
        /// class does not require any order between them.
        /// </summary>
        [JsonProperty ("min", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Min { get; set; }

        [JsonProperty ("max", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Max { get; set; }
    }
}
