/*
 * Describes one form definition as read from JSON. Identity, labels, category string and sections
 * are required, so Newtonsoft rejects JSON without them. Print, attachment, serial-number,
 * validation and master-entity settings are optional and left out of output when null.
 * DeprecatedFormSpec reuses the whole shape and adds the name of a replacing form.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms;

public class FormSpec : IIdentifiableSpec
{
  [JsonProperty("name", Required = Required.Always)]
  public string Name { get; set; }

  [JsonProperty("version", Required = Required.Always)]
  public string Version { get; set; }

  /// <summary>
  /// Pre-created, yet the "titles" key must still appear in the JSON.
  /// </summary>
  [JsonProperty("titles", Required = Required.Always)] public FormTitles Titles { get; set; } = new();

  [JsonProperty("label", Required = Required.Always)]
  public string Label { get; set; }

  [JsonProperty("labelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public ICollection<Translation>? LabelTranslations { get; set; }

  /// <summary>
  /// Read and written as the enum member name rather than its number.
  /// </summary>
  [JsonProperty("masterEntity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  [JsonConverter(typeof(StringEnumConverter))]
  public MasterEntity? MasterEntity { get; set; }

  /// <summary>
  /// Kept as the raw string so unknown categories still load; Category maps it to FormCategory on
  /// every read, falling back to Unknown.
  /// </summary>
  [JsonProperty("category", Required = Required.Always)]
  public string CategoryString { get; set; }

  /// <summary>
  /// The <see cref="CategoryString"/> parsed into <see cref="FormCategory"/> or defaults to <see cref="FormCategory.Unknown"/>
  /// </summary>
  [JsonIgnore]
  public FormCategory Category => FormCategoryExtensions.ToUnderstoodCategory(CategoryString);


  /// <summary>
  /// Has no default, so it stays null when "validation" is absent.
  /// </summary>
  [JsonProperty("validation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public ICollection<ValidationRule> Validation { get; set; }
  
  [JsonProperty("print", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public FormPrint? Print { get; set; }

  [JsonProperty("attachments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public ICollection<IFormAttachment>? Attachments { get; set; }

  [JsonProperty("serialNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public FormSerialNumber? SerialNumber { get; set; }

  /// <summary>
  /// Defaults to an empty collection, but Required.Always still demands the "sections" key.
  /// </summary>
  [JsonProperty("sections", Required = Required.Always)]
  public ICollection<IFormSectionSpec> Sections { get; set; } = new Collection<IFormSectionSpec>();
}

/// <summary>
/// Same fields as FormSpec plus an optional replacement form name.
/// </summary>
public class DeprecatedFormSpec : FormSpec
{
  [JsonProperty("replacementForm", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public string? ReplacementForm { get; set; }
}
