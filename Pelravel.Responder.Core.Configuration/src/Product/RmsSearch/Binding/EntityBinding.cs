using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Binding;

public class EntityBinding
{
    /// <summary>
    /// Defines the path within the JSON to the entity
    /// </summary>
    [JsonProperty("jsonPath", Required = Required.Always)]
    public string JsonPath { get; set; }
}
