/*
 * Treats an attachment as fully uploaded only when both EvidenceId and ContentType are non-empty.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments
{
    public static class AttachmentDtoExtensions
    {
        public static bool IsUploadComplete(this AttachmentV3 attachment)
        {
            return !string.IsNullOrEmpty(attachment.EvidenceId) && !string.IsNullOrEmpty(attachment.ContentType);
        }
    }
}
