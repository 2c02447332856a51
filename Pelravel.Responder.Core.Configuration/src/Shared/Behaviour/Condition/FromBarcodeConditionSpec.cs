/*
 * Defines a FromBarcode condition with no other members; its settable Type defaults to FromBarcode
 * but takes whatever value the JSON supplies.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class FromBarcodeConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.FromBarcode;
    }
}
