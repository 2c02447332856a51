/*
 * Configures a calculated age from a required date-of-birth parameter and an optional ageOn
 * parameter, each a ParameterSpec given as a path or a literal value. Type is expression-bodied,
 * so it reports AgeFromDateOfBirth whatever the JSON holds. Overwrite comes from the base class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public class AgeFromDateOfBirthCalculatedValueSpec : BasePrimitiveCalculatedValueSpec, IPrimitiveCalculatedValueSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public override CalculatedValueType Type => CalculatedValueType.AgeFromDateOfBirth;

        [JsonProperty("ageOn", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ParameterSpec AgeOn { get; set; }

        [JsonProperty("dateOfBirth", Required = Required.Always)]
        public ParameterSpec DateOfBirth { get; set; }
    }
}
