/*
 * Describes a compound condition as JSON: a required type, read and written by enum name, and a
 * required list of nested condition specs that starts empty when built in code.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class AndConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; }

        [JsonProperty("conditions", Required = Required.Always)]
        public ICollection<IConditionSpec> Conditions { get; set; } = new Collection<IConditionSpec>();
    }
}
