/*
 * Defines a calculated value driven by one required condition spec. It inherits Overwrite from
 * BasePrimitiveCalculatedValueSpec, and its get-only Type override stays Condition because reading
 * has no setter to change it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public class ConditionCalculatedValueSpec : BasePrimitiveCalculatedValueSpec, IPrimitiveCalculatedValueSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public override CalculatedValueType Type { get; } = CalculatedValueType.Condition;

        [JsonProperty("condition", Required = Required.Always)]
        public IConditionSpec Condition { get; set; }
    }
}
