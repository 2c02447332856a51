/*
 * Attachment types; the single member's string matches IFormAttachment's "pdfFromHtml" subtype.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

using System.Runtime.Serialization;

public enum FormAttachmentType
{
    [EnumMember(Value = "pdfFromHtml")]
    PdfFromHtml
}
