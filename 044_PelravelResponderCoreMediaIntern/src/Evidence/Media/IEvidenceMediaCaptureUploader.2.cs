using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Media;

public interface IEvidenceMediaCaptureUploader
{
    void StartCaptureAndQueueForUpload(IEvidenceMediaRecording mediaCapture, IInternalEvidenceItem evidenceItem, string uploadFileName);

    Task CaptureAndQueueForUploadAsync(IEvidenceMediaRecording mediaCapture, IInternalEvidenceItem evidenceItem, string uploadFileName);
}
