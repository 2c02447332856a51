/*
 * Lifecycle states that an evidence item reports through State and StateChanged.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public enum EvidenceState
{
    PendingRemoteUpload,
    Capturing,
    RequiresUpload,
    UploadComplete,
}
