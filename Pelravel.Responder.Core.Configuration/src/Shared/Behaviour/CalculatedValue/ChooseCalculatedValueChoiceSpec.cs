/*
 * Holds one required condition and one required calculated value for an entry of
 * ChooseCalculatedValueSpec.ConditionalCalculatedValues; the value is interface-typed, so it may
 * itself be another Choose spec.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public class ChooseCalculatedValueChoiceSpec
    {
        [JsonProperty("condition", Required = Required.Always)]
        public IConditionSpec Condition { get; set; }

        [JsonProperty("calculatedValue", Required = Required.Always)]
        public ICalculatedValueSpec CalculatedValue { get; set; }
    }
}
