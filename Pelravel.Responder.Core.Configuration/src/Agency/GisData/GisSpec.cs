/*
 * Groups the map, GPS and routing settings read from a package's gis object. The data source,
 * mobile map package and routing must always be present. The Esri credentials, external GPS and
 * location may be left out, and then they stay null.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Core;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public class GisSpec
{
    #region Properties

    [JsonProperty("dataSource", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public DataSource DataSource { get; set; }

    /// <summary>
    /// A missing or null key leaves this null, and when the object is serialized back, null values
    /// are left out rather than written.
    /// </summary>
    [JsonProperty("esriApiKey", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string? EsriApiKey { get; set; } = null!;
    
    [JsonProperty("esriLicenseString", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string? EsriLicenseString { get; set; } = null!;

    [JsonProperty("externalGps", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ExternalGps? ExternalGps { get; set; } = null!; // Optional, so we have to mark as null-able.

    [JsonProperty("location", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public Location? Location { get; set; }

    [JsonProperty("mobileMapPackage", Required = Required.Always)]
    public MobileMapPackage MobileMapPackage { get; set; } = null!;

    /// <summary>
    /// The JSON must always contain a routing object, but its list of sources may be empty.
    /// </summary>
    [JsonProperty("routing", Required = Required.Always)]
    public RoutingSpec Routing { get; set; } = null!;

    #endregion
}
