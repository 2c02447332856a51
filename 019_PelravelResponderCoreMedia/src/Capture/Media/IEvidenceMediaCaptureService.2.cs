using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Video;

namespace Pelravel.Responder.Core.Media.Capture.Media;

public interface IEvidenceMediaCaptureService
{
    IMediaDeviceMonitor VideoDeviceWatcher { get; }
    IMediaDeviceMonitor AudioDeviceWatcher { get; }
    IMediaDeviceMonitor BarcodeDeviceWatcher { get; }

    IAudioRecordingMonitor CreateAudioRecordingMonitor();

    IVideoPreviewMonitor CreateVideoPreviewMonitor();

    IEvidenceMediaCapture CreateAudioCapture(IMediaDeviceInfo deviceInfo, IAudioRecordingMonitor recordingMonitor);

    IEvidenceMediaCapture CreateVideoCapture(IMediaDeviceInfo deviceInfo, IAudioRecordingMonitor recordingMonitor);

    IEvidenceMediaCapture CreatePhotoCapture(IMediaDeviceInfo deviceInfo, IVideoPreviewMonitor recordingMonitor);
}
