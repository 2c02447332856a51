/*
 * Models the resources JSON. ResourcesRoot holds a required spec format and a list of resources,
 * each with name, type, content type, URL and an optional version.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Resources;

public class AgencyResource
{
  [JsonProperty("name", Required = Required.Always)]
  public string Name { get; set; }

  /// <summary>
  /// Has no StringEnumConverter, unlike the other configuration enums, so it is written as a
  /// number.
  /// </summary>
  [JsonProperty("type", Required = Required.Always)]
  public AgencyResourceType Type { get; set; }

  [JsonProperty("contentType", Required = Required.Always)]
  public string ContentType { get; set; }

  /// <summary>
  /// Optional, so Version stays null when "version" is absent.
  /// </summary>
  [JsonProperty("version", Required = Required.Default)]
  public string? Version { get; set; }

  [JsonProperty("url", Required = Required.Always)]
  public string Url { get; set; }
}

public class ResourcesRoot
{
  [JsonProperty("spec", Required = Required.Always)]
  public SpecFormat SpecFormat { get; set; }

  [JsonProperty("resources", Required = Required.Always)]
  public ICollection<AgencyResource> Resources { get; set; } = new Collection<AgencyResource>();
}

public class SpecFormat
{
  [JsonProperty("format", Required = Required.Always)]
  public string Format { get; set; }
}
