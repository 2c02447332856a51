/*
 * Describes one agency resource by name, kind, content type and URL; every key except version is
 * mandatory in the JSON.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Resources;

public class AgencyResource
{
    #region Properties

    /// <summary>
    /// A human-readable name for the resource.  Should be lower-snake-case: e.g. 'auto_address_spec'
    /// </summary>
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; } = null!;

    [JsonProperty("type", Required = Required.Always)]
    public AgencyResourceType Type { get; set; }

    [JsonProperty("contentType", Required = Required.Always)]
    public string ContentType { get; set; } = null!;

    /// <summary>
    /// A missing or null version leaves this null, so consumers must handle a resource that has no
    /// version.
    /// </summary>
    [JsonProperty("version", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string? Version { get; set; } = null!;

    [JsonProperty("url", Required = Required.Always)]
    public string Url { get; set; } = null!;

    #endregion
}
