using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Internal.Upload;

public interface IUploadMonitorInternal : IUploadMonitor
{
    event EventHandler StageChanged;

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
