/*
 * Title separator component carrying literal text and an integer priority. All three properties
 * are required in JSON, and titleType defaults to Separator only for instances built in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public class SeparatorTitleComponent : ITitleComponent
{
    [JsonProperty("value", Required = Required.Always)]
    public string Value { get; set; }

    [JsonProperty("priority", Required = Required.Always)]
    public int Priority { get; set; }

    [JsonProperty("titleType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TitleComponentTitleType TitleType { get; set; } = TitleComponentTitleType.Separator;
}
