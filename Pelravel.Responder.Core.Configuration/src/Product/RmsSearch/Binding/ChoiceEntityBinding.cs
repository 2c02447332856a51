using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Binding;
/// <summary>
/// Defines binding paths for a MasterEntity that has a Choice parameter in its search parameters
/// </summary>
public class ChoiceEntityBinding
{
    /// <summary>
    /// Defines the path within the JSON to the entity
    /// </summary>
    [JsonProperty("jsonPath", Required = Required.Always)]
    public string JsonPath { get; set; }

    /// <summary>
    /// Relative path within the entity being bound to for the Choice parameter
    /// </summary>
    [JsonProperty("codeBinding", Required = Required.Always)]
    public string CodeBinding { get; set; }
}
