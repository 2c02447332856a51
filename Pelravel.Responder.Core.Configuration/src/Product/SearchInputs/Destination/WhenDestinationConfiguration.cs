/*
 * Destination setting that pairs a condition with destination names; type, condition and
 * destinations are all required in JSON.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;

public class WhenDestinationConfiguration : IDestinationConfiguration
{
    /// <summary>
    /// Defaults to When for instances built in code. JSON must still supply the type, and its value
    /// replaces this default.
    /// </summary>
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public DestinationConfigurationType Type { get; set; } = DestinationConfigurationType.When;

    [JsonProperty("condition", Required = Required.Always)]
    public IConditionSpec Condition { get; set; }

    [JsonProperty("destinations", Required = Required.Always)]
    public ICollection<string> Destinations { get; set; }
}
