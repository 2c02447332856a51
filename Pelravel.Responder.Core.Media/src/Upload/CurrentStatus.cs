/*
 * Health of an upload at its current stage, as reported by IUploadMonitor.Status.
 */
namespace Pelravel.Responder.Core.Media.Upload;

public enum CurrentStatus
{
    Active,
    Inactive,
    Error
}
