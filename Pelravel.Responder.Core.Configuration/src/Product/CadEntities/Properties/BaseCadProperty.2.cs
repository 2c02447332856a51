using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities.Properties;

[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(ChoiceCadProperty), "choice")]
[JsonSubtypes.KnownSubType(typeof(DateCadProperty), "date")]
[JsonSubtypes.KnownSubType(typeof(TextCadProperty), "text")]
public class BaseCadProperty
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    /// <summary>
    /// Define the binding for the relevant entity containing primitive data,
    /// maybe a string from a text box, or a date from a date picker, etc.
    /// </summary>
    [JsonProperty("entityBinding", Required = Required.Always)]
    public JsonBinding EntityBinding { get; set; }
}

public class ChoiceCadProperty : BaseCadProperty
{
}

public class DateCadProperty : BaseCadProperty
{
}

public class TextCadProperty : BaseCadProperty
{
}
