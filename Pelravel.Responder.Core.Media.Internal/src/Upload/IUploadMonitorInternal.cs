/*
 * Internal, writable side of upload progress: sets the original and uploaded sizes, moves the
 * upload through its stages from new through preparing, uploading and validating to complete or
 * error, toggles activity, and raises StageChanged.
 */
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Internal.Upload
{
    public interface IUploadMonitorInternal : IUploadMonitor
    {
        event EventHandler? StageChanged;
        void Initialise(FileSize originalFileSize);
        void InitialiseStage(EvidenceUploadStage stage);
        void UpdateUploadedFileSize(FileSize fileSize);
        void New();
        void PreparingUpload();
        void UploadActive();
        void Uploading();
        void Validating();
        void Complete();
        void ErrorOccurred();
        void SetActive();
        void SetInactive();
    }
}
