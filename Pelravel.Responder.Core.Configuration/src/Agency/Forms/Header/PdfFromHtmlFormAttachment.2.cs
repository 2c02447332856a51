/*
 * Describes a PDF-from-HTML form attachment, whose type, category, file name and template are all
 * required in the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

public class PdfFromHtmlFormAttachment : IFormAttachment
{
  /// <summary>
  /// Read and written as the enum member name.
  /// </summary>
  [JsonProperty("type", Required = Required.Always)]
  [JsonConverter(typeof(StringEnumConverter))]
  public FormAttachmentType Type { get; set; }
  
  [JsonProperty("category", Required = Required.Always)]
  public string Category { get; set; }

  [JsonProperty("filename", Required = Required.Always)]
  public string Filename { get; set; }

  [JsonProperty("template", Required = Required.Always)]
  public string Template { get; set; }
}
