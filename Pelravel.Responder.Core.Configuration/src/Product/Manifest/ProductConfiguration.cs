/*
 * Pairs a match rule with a list of section names; deserialization fails unless both are present
 * and non-null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Manifest;

public class ProductConfiguration
{
    [JsonProperty("matchRule", Required = Required.Always)]
    public ConfigurationMatchRule MatchRule { get; set; } = new();

    [JsonProperty("sections", Required = Required.Always)]
    public ICollection<string> Sections { get; set; } = new Collection<string>();
}
