/*
 * Top-level document for product dependencies, holding a version string and the list of dependency
 * configurations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Dependencies;

public class ProductDependencyRoot
{
    [JsonProperty("version", Required = Required.Always)]
    public string Version { get; set; }

    /// <summary>
    /// Required, so JSON that omits this list or sets it to null is rejected.
    /// </summary>
    [JsonProperty("configurations", Required = Required.Always)]
    public ICollection<ProductDependencyConfiguration> Configurations { get; set; } =
        new Collection<ProductDependencyConfiguration>();
}
