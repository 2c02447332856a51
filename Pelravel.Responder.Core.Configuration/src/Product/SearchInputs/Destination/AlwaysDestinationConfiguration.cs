/*
 * Destination setting with no condition: it holds a type read as an enum name and a required list
 * of destination names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;

public class AlwaysDestinationConfiguration : IDestinationConfiguration
{
    /// <summary>
    /// No default is set here, so the JSON value decides the type.
    /// </summary>
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public DestinationConfigurationType Type { get; set; }

    [JsonProperty("destinations", Required = Required.Always)]
    public ICollection<string> Destinations { get; set; }
}
