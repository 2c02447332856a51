/*
 * Defines a condition that tests one path against a required collection of strings. Type has no
 * setter and stays In. Values has no initializer, so an instance built in code holds null until it
 * is assigned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class InConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; } = ConditionType.In;

        [JsonProperty("path", Required = Required.Always)]
        public string Path { get; set; }

        [JsonProperty("values", Required = Required.Always)]
        public ICollection<string> Values { get; set; }
    }
}
