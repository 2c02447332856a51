/*
 * Links a configuration match rule to the code tables a product depends on. Both members are
 * required in JSON, so the empty defaults only serve instances built in code.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Product.Manifest;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Dependencies;

public class ProductDependencyConfiguration
{
    [JsonProperty("matchRule", Required = Required.Always)]
    public ConfigurationMatchRule MatchRule { get; set; } = new();

    [JsonProperty("codeTables", Required = Required.Always)]
    public ICollection<string> CodeTables { get; set; } = new Collection<string>();
}
