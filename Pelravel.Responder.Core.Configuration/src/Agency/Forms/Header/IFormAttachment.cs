/*
 * Lets JsonSubtypes build a form attachment from JSON by its "type" property, whose only known
 * value, pdfFromHtml, matches FormAttachmentType.PdfFromHtml.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(PdfFromHtmlFormAttachment), "pdfFromHtml")]
public interface IFormAttachment {
    FormAttachmentType Type { get; }
}
