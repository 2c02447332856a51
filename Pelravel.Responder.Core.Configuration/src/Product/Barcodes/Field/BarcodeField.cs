/*
 * Defines barcode field configurations for text, choice and date fields. Each has a required name,
 * type and barcode binding, plus optional entity and search bindings that are skipped on output
 * when null. Text and date fields bind through SimpleBarcodeBinding's single property name. Choice
 * fields also name a code table and use ChoiceBarcodeBinding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;

// Barcode Field structure 
#region Common Field Types

public class TextBarcodeField : IBarcodeField
{
  /// <summary>
  /// The type of the field.
  /// </summary>
  [JsonProperty("type", Required = Required.Always)]
  [JsonConverter(typeof (StringEnumConverter))]
  public BarcodeFieldType Type { get; set; }

  /// <summary>
  /// Declared nullable, yet Required.Always makes reading fail on a missing or null "name".
  /// </summary>
  [JsonProperty("name", Required = Required.Always)]
  public string? Name { get; set; }

  /// <summary>
  /// Stays null when absent and is omitted from output when null.
  /// </summary>
  [JsonProperty(
    "entityBinding",
    Required = Required.Default,
    NullValueHandling = NullValueHandling.Ignore)]
  public JsonBinding? EntityBinding { get; set; }

  [JsonProperty(
    "searchBinding",
    Required = Required.Default,
    NullValueHandling = NullValueHandling.Ignore)]
  public BarcodeSearchBinding? SearchBinding { get; set; }

  /// <summary>
  /// Pre-created so a new instance has a binding, but the JSON must still supply "barcodeBinding".
  /// </summary>
  [JsonProperty("barcodeBinding", Required = Required.Always)]
  public SimpleBarcodeBinding BarcodeBinding { get; set; } = new();
}

#endregion

#region Choice Type Fields
public class ChoiceBarcodeField : IBarcodeField
{
  [JsonProperty("name", Required = Required.Always)]
  public string? Name { get; set; }
  
  [JsonProperty(
    "entityBinding",
    Required = Required.Default,
    NullValueHandling = NullValueHandling.Ignore)]
  public JsonBinding? EntityBinding { get; set; }

  [JsonProperty(
    "searchBinding",
    Required = Required.Default,
    NullValueHandling = NullValueHandling.Ignore)]
  public BarcodeSearchBinding? SearchBinding { get; set; }

  [JsonProperty("type", Required = Required.Always)]
  [JsonConverter(typeof (StringEnumConverter))]
  public BarcodeFieldType Type { get; set; } = BarcodeFieldType.Choice;

  /// <summary>
  /// Names the code table by string; reading requires it to be present and non-null.
  /// </summary>
  [JsonProperty("codeTable", Required = Required.Always)]
  public string? CodeTable { get; set; }

  [JsonProperty("barcodeBinding", Required = Required.Always)]
  public ChoiceBarcodeBinding BarcodeBinding { get; set; } = new();
}

#endregion

#region Date/Time Type Fields
/// <summary>
/// A date field...You know what this is.
/// </summary>
public class DateBarcodeField : IBarcodeField
{
  [JsonProperty("name", Required = Required.Always)]
  public string? Name { get; set; }
  
  [JsonProperty(
    "entityBinding",
    Required = Required.Default,
    NullValueHandling = NullValueHandling.Ignore)]
  public JsonBinding? EntityBinding { get; set; }

  [JsonProperty(
    "searchBinding",
    Required = Required.Default,
    NullValueHandling = NullValueHandling.Ignore)]
  public BarcodeSearchBinding? SearchBinding { get; set; }

  [JsonProperty("type", Required = Required.Always)]
  [JsonConverter(typeof (StringEnumConverter))]
  public BarcodeFieldType Type { get; set; } = BarcodeFieldType.Date;

  [JsonProperty("barcodeBinding", Required = Required.Always)]
  public SimpleBarcodeBinding BarcodeBinding { get; set; } = new();
}

/// <summary>
/// Shared by text and date fields; holds the single required "property" name.
/// </summary>
public class SimpleBarcodeBinding
{
  [JsonProperty("property", Required = Required.Always)]
  public string? Property { get; set; }
}

#endregion
