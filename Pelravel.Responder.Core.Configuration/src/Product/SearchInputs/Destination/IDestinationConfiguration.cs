/*
 * Search destination rules are read from JSON by "type", either always or when, matching
 * DestinationConfigurationType. Unlike most specs here, Destinations has a setter, so callers can
 * replace the collection.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(AlwaysDestinationConfiguration), "always")]
[JsonSubtypes.KnownSubType(typeof(WhenDestinationConfiguration), "when")]
public interface IDestinationConfiguration {
    DestinationConfigurationType Type { get; }
    ICollection<string> Destinations { get; set; }
}
