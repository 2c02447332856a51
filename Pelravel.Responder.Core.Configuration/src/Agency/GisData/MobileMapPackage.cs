/*
 * Settings for the offline map package: an optional preferred package name and required flags for
 * using the base map and the layers.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public class MobileMapPackage
{
    /// <summary>
    /// A missing or null preferredPackage leaves this null.
    /// </summary>
    [JsonProperty("preferredPackage", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string? PreferredPackage { get; set; } = null!;

    [JsonProperty("useBaseMap", Required = Required.Always)]
    public bool UseBaseMap { get; set; }

    [JsonProperty("useLayers", Required = Required.Always)]
    public bool UseLayers { get; set; }

    // This value is no longer used but has been retained to maintain backward compatibility on the API layer
    [JsonProperty("windowsPackagesDirectory", Required = Required.Always)]
    public string WindowsPackagesDirectory { get; set; } = null!;
}
