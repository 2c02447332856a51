namespace Pelravel.Responder.Core.Media.Evidence;

public enum EvidenceState
{
    PendingRemoteUpload,
    Capturing,
    RequiresUpload,
    UploadComplete
}
