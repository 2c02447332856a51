/*
 * Models the GIS settings JSON. GisSpec names a required data source and optional provider
 * credentials, an external GPS listen port and a location. The location has a primary point and a
 * bounding box given by its north-east and south-west corners. Coordinates are plain doubles with
 * no range checks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public class BoundingBox
{
  [JsonProperty("northEast", Required = Required.Always)]
  public GeoPoint NorthEast { get; set; }

  [JsonProperty("southWest", Required = Required.Always)]
  public GeoPoint SouthWest { get; set; }
}

public class ExternalGps
{
  [JsonProperty("listenPort", Required = Required.Always)]
  public int ListenPort { get; set; }
}

public class GeoPoint
{
  [JsonProperty("latitude", Required = Required.Always)]
  public double Latitude { get; set; }

  [JsonProperty("longitude", Required = Required.Always)]
  public double Longitude { get; set; }
}

public class GisSpec
{
  /// <summary>
  /// Read and written as the enum member name.
  /// </summary>
  [JsonProperty("dataSource", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public DataSource DataSource { get; set; }

  [JsonProperty("esriApiKey", Required = Required.Default)]
  public string? EsriApiKey { get; set; }

  [JsonProperty("esriLicenseString", Required = Required.Default)]
  public string? EsriLicenseString { get; set; }

  [JsonProperty("externalGps", Required = Required.Default)]
  public ExternalGps? ExternalGps { get; set; }

  /// <summary>
  /// No NullValueHandling, so an absent "location" leaves Location null, and a null one is written
  /// out as null.
  /// </summary>
  [JsonProperty("location", Required = Required.Default)]
  public Location Location { get; set; }
}

public class Location
{
  [JsonProperty("boundingBox", Required = Required.Default)]
  public BoundingBox BoundingBox { get; set; }

  [JsonProperty("primary", Required = Required.Default)]
  public GeoPoint Primary { get; set; }
}
