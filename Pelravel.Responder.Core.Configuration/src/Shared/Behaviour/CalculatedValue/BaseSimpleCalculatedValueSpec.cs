/*
 * Shared base for calculated values that take their input from a member path, a literal value or
 * both. Neither is required here, so either, both or neither may be set, and a null one is omitted
 * on write.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public abstract class BaseSimpleCalculatedValueSpec : BasePrimitiveCalculatedValueSpec, ISimpleCalculatedValueSpec
    {
        [JsonProperty ("path", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Path { get; set; }

        [JsonProperty ("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }
    }
}
