namespace Pelravel.Responder.Core.Media.Internal.Logging;

public enum ServiceOperation
{
    Capture,
    EvidenceUpload,
    EvidenceUploadVerify
}
