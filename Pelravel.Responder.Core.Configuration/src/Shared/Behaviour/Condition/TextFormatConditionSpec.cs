/*
 * Defines a condition that pairs a required path with a required TextFormat value, read and
 * written by enum name like Type; a missing or null format or path makes reading throw.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public class TextFormatConditionSpec : IConditionSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConditionType Type { get; set; } = ConditionType.TextFormat;

        [JsonProperty("format", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public TextFormat Format { get; set; }

        [JsonProperty("path", Required = Required.Always)]
        public string Path { get; set; }
    }
}
