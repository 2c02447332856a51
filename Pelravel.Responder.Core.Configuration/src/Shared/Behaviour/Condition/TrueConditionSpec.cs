using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    /// <summary>
    /// A <see cref="IConditionSpec"/> that results in True.
    /// </summary>
    public class TrueConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.True;
    }
}
