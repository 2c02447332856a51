/*
 * Describes a calculated value chosen from conditional entries, with an optional default. It
 * implements ICalculatedValueSpec directly instead of extending BasePrimitiveCalculatedValueSpec,
 * so it has no Overwrite setting.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public class ChooseCalculatedValueSpec : ICalculatedValueSpec
    {
        /// <summary>
        /// Has no setter, so reading cannot change it, and it stays Choose.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public CalculatedValueType Type { get; } = CalculatedValueType.Choose;

        [JsonProperty("defaultCalculatedValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICalculatedValueSpec DefaultCalculatedValue { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null is skipped, so this keeps its empty
        /// collection instead of becoming null; Collection keeps entries in the order they are
        /// added.
        /// </summary>
        [JsonProperty("conditionalCalculatedValues", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<ChooseCalculatedValueChoiceSpec> ConditionalCalculatedValues { get; set; } = new Collection<ChooseCalculatedValueChoiceSpec>();
    }
}
