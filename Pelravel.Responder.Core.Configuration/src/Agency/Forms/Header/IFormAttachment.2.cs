namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// Base class for the attachment configuration for a form. Can be of any kind of attachment.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "type")]
[KnownSubType(typeof(PdfFromHtmlFormAttachment), "pdfFromHtml")]
public interface IFormAttachment
{
    FormAttachmentType Type { get; }
}
