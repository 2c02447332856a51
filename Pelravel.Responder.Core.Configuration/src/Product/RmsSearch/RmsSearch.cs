using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch;

public class RmsSearch
{
    [JsonProperty("masterEntity", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public MasterEntity MasterEntity { get; set; }

    /// <summary>
    /// Defines the list of parameters used to build up the ultimate search request for this JSON property
    /// </summary>
    [JsonProperty("parameters", Required = Required.Always)]
    public List<BaseParameter> Parameters { get; set; }

    /// <summary>
    /// Defines the optional name of the property in the generated JSON used to continue search processing, when it's
    /// combined with other Master Entity searches to build up a complete request
    /// </summary>
    [JsonProperty("result", Required = Required.Default)]
    public string Result { get; set; }
}
