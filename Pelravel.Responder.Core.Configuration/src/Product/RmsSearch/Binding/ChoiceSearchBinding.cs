using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Binding;
/// <summary>
/// Holds binding information for a Choice search parameter.  Master Entity searches are built up from a group of
/// RmsSearch parameters to generate the final search request JSON
/// </summary>
public class ChoiceSearchBinding
{
    /// <summary>
    /// Defines how to bind to the Choice parameter for the joined MasterEntity
    /// </summary>
    [JsonProperty("codeBinding", Required = Required.Always)]
    public string CodeBinding { get; set; }
}
