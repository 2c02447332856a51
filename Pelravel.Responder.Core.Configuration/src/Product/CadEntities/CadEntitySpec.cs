using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;

/// <summary>
/// Defines the configuration used to build the Cad JSON for a given MasterEntity
/// </summary>
public class CadEntitySpec
{
    /// <summary>
    /// Defines the enum value for the MasterEntity whose properties are included in the Cad JSON
    /// </summary>
    [JsonProperty("masterEntity", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public MasterEntity MasterEntity { get; set; }

    /// <summary>
    /// Defines the list of properties on the Entity JSON and how to bind to them
    /// </summary>
    [JsonProperty("properties", Required = Required.Always)]
    public List<BaseCadProperty> Properties { get; set; }
}
