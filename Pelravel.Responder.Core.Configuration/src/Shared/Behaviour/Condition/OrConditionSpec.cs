/*
 * Holds any number of nested conditions under an Or type. The conditions key cannot be missing or
 * null, but an empty array passes the Required check. The initializer gives instances built in
 * code an empty collection.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class OrConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.Or;

        [JsonProperty("conditions", Required = Required.Always)]
        public ICollection<IConditionSpec> Conditions { get; set; } = new Collection<IConditionSpec>();
    }
}
