/*
 * Contract for choosing search destinations; the JSON "type" string decides the concrete class.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;

using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// "always" maps to AlwaysDestinationConfiguration and "when" to WhenDestinationConfiguration.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "type")]
[KnownSubType(typeof(AlwaysDestinationConfiguration), "always")]
[KnownSubType(typeof(WhenDestinationConfiguration), "when")]
public interface IDestinationConfiguration
{
    DestinationConfigurationType Type { get; }

    /// <summary>
    /// Unlike most members here, this one has a setter, so the whole collection can be replaced.
    /// </summary>
    ICollection<string> Destinations { get; set; }
}
