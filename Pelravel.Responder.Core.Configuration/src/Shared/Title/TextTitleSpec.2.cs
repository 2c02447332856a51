/*
 * Title made of fixed text. The title type, written by enum name, and Value are required in the
 * JSON, while per-locale translations are optional and left out when null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public class TextTitleSpec : ITitleSpec
{
    [JsonProperty("titleType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TitleTitleType TitleType { get; set; }

    [JsonProperty("value", Required = Required.Always)]
    public string Value { get; set; }
    
    [JsonProperty("valueTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation> ValueTranslations { get; set; }
}
