/*
 * One localized text; JSON that lacks or nulls locale or value fails to deserialize.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public class Translation
{
    [JsonProperty("locale", Required = Required.Always)]
    public string Locale { get; set; }

    [JsonProperty("value", Required = Required.Always)]
    public string Value { get; set; }
}
