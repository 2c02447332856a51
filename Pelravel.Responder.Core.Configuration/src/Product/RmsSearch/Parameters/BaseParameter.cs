using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;

[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(ChoiceParameter), "choice")]
[JsonSubtypes.KnownSubType(typeof(DateParameter), "date")]
[JsonSubtypes.KnownSubType(typeof(TextParameter), "text")]
public abstract class BaseParameter
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }
    
    [JsonProperty("kind", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ParameterKind Kind { get; set; }

    /// <summary>
    /// Define the binding for the relevant entity containing primitive data,
    /// maybe a string from a text box, or a date from a date picker, etc.
    /// </summary>
    [JsonProperty("entityBinding", Required = Required.Always)]
    public JsonBinding EntityBinding { get; set; }
}
