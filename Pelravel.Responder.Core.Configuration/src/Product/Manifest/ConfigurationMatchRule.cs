/*
 * Criteria a product configuration is matched on: string key-value properties plus a set of
 * enabled feature flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Manifest;

public class ConfigurationMatchRule
{
    /// <summary>
    /// Required in JSON. An empty object passes, and it is also the default for instances built in
    /// code.
    /// </summary>
    [JsonProperty("properties", Required = Required.Always)]
    public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

    [JsonProperty("enabledFeatures", Required = Required.Always)]
    public ICollection<FeatureFlag> EnabledFeatures { get; set; } = new Collection<FeatureFlag>();
}
