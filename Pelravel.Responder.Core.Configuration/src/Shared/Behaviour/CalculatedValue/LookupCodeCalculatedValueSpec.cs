/*
 * Defines a Lookup calculated value that adds an optional code binding to the path and value
 * inherited from BaseSimpleCalculatedValueSpec; Type has no setter, so it stays Lookup after
 * reading.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public class LookupCodeCalculatedValueSpec : BaseSimpleCalculatedValueSpec, ISimpleCalculatedValueSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public override CalculatedValueType Type { get; } = CalculatedValueType.Lookup;

        [JsonProperty("codeBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CodeBinding { get; set; }
    }
}
