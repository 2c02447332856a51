using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments
{
    public static class AttachmentDtoExtensions
    {
        // Attachments with both these fields are considered complete (finished uploading)
        public static bool IsUploadComplete(this Attachment attachment)
        {
            return !string.IsNullOrEmpty(attachment.EvidenceId) && !string.IsNullOrEmpty(attachment.ContentType);
        }
    }
}
