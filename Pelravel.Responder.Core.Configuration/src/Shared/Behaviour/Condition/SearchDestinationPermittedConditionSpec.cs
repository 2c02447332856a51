/*
 * Defines a condition naming one required destination string; its settable Type defaults to
 * SearchDestinationPermitted and is read and written by enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class SearchDestinationPermittedConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.SearchDestinationPermitted;

        [JsonProperty("destination", Required = Required.Always)]
        public string Destination { get; set; }
    }
}
