/*
 * Describes an agency package's metadata. It holds name and version, usage, liveness and type
 * enums, tool switches, enabled feature flags and a free-form string property map. Every key is
 * required in the JSON. PackageInfoExtensions reads the "state" entry from that map.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;

public class PackageInfo
{
  [JsonProperty("name", Required = Required.Always)]
  public string Name { get; set; }

  [JsonProperty("version", Required = Required.Always)]
  public string Version { get; set; }

  [JsonProperty("primaryUsage", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public PrimaryUsage PrimaryUsage { get; set; }

  [JsonProperty("experimental", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public Experimental Experimental { get; set; }

  [JsonProperty("devTools", Required = Required.Always)]
  public bool DevTools { get; set; }

  [JsonProperty("agencyLiveness", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public AgencyLiveness AgencyLiveness { get; set; }

  [JsonProperty("agencyType", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public AgencyType AgencyType { get; set; }

  [JsonProperty("demoTools", Required = Required.Always)]
  public bool DemoTools { get; set; }
  
  /// <summary>
  /// ItemConverterType applies StringEnumConverter to each element, so every flag is read and
  /// written by its enum name.
  /// </summary>
  [JsonProperty("enabledFeatures", Required = Required.Always, ItemConverterType = typeof(StringEnumConverter))]
  public ICollection<FeatureFlag> EnabledFeatures { get; set; } = new Collection<FeatureFlag>();
  
  /// <summary>
  /// Required.Always rejects a missing or null "properties", so the map is non-null after reading.
  /// </summary>
  [JsonProperty("properties", Required = Required.Always)]
  public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
}

public static class PackageInfoExtensions
{
  /// <summary>
  /// Looked up exactly, with the default case-sensitive string comparison.
  /// </summary>
  private const string StatePropertyKey = "state";
  
  /// <summary>
  /// Returns null instead of throwing when the key is absent; for properties {"state": "XY"} it
  /// returns "XY".
  /// </summary>
  public static string? StateAbr(this PackageInfo packageInfo) =>
    packageInfo.Properties.TryGetValue(StatePropertyKey, out var value) ? value : null;
}
