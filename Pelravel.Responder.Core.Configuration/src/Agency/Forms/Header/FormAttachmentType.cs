/*
 * Attachment types; pdfFromHtml is also the discriminator that IFormAttachment maps to a class.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

public enum FormAttachmentType {
    [EnumMember(Value = "pdfFromHtml")]
    PdfFromHtml,
}
