namespace Pelravel.Responder.Core.Media.Internal.Evidence.Media;

public interface IEvidenceMediaRecording
{
    Task CaptureAsync(Stream stream);

    void NotifyCaptureError();
}
