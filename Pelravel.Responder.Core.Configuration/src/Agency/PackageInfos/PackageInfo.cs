/*
 * Holds package-wide metadata and switches read from the packageInfo JSON object. Every key is
 * required, so a package must state each flag explicitly, even when it is false or empty.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;

/// <summary>
/// Holds information about a given package, including name/version/agencyLiveness, but also a variety of settings like enabling devTools, demoTools, experimental features,
/// and optionally any key value properties specific to an agency.
/// </summary>
public class PackageInfo
{
    #region Properties

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; } = null!;

    [JsonProperty("version", Required = Required.Always)]
    public string Version { get; set; } = null!;

    /// <summary>
    /// The enum is read and written as the member name rather than its number, and a name with no
    /// matching member makes deserialization fail.
    /// </summary>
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
    /// ItemConverterType applies the string enum converter to each element, so the JSON array holds
    /// feature names rather than numbers; repeated names stay as repeated entries.
    /// </summary>
    [JsonProperty("enabledFeatures", Required = Required.Always, ItemConverterType = typeof(StringEnumConverter))]
    public ICollection<FeatureFlag> EnabledFeatures { get; set; } = new Collection<FeatureFlag>();
    
    /// <summary>
    /// Arbitrary properties made available to Eden code on a per-agency basis
    /// </summary>
    [JsonProperty("properties", Required = Required.Always)]
    public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

    #endregion
}
