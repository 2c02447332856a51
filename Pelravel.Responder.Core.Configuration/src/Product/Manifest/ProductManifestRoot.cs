/*
 * Top-level product manifest: a version string plus the product configurations, each pairing a
 * match rule with its sections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Manifest;

public class ProductManifestRoot
{
    [JsonProperty("version", Required = Required.Always)]
    public string Version { get; set; }

    /// <summary>
    /// Required; it may be empty but not absent or null.
    /// </summary>
    [JsonProperty("configurations", Required = Required.Always)]
    public ICollection<ProductConfiguration> Configurations { get; set; } =
        new Collection<ProductConfiguration>();
}
