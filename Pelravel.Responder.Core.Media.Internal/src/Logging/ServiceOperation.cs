/*
 * Names the capture, upload and upload-verification operations of the media services.
 */
namespace Pelravel.Responder.Core.Media.Internal.Logging
{
    public enum ServiceOperation
    {
        Capture,
        EvidenceUpload,
        EvidenceUploadVerify
    }
}
