/*
 * Captures media into an evidence item and queues it for upload under the given file name, either
 * as a void call or as an awaitable task.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Media;

public interface IEvidenceMediaCaptureUploader
{
    public void StartCaptureAndQueueForUpload
        (IEvidenceMediaRecording mediaCapture, IInternalEvidenceItem evidenceItem, string uploadFileName);
    public Task CaptureAndQueueForUploadAsync
        (IEvidenceMediaRecording mediaCapture, IInternalEvidenceItem evidenceItem, string uploadFileName);
}
