/*
 * Creates capture sessions and their monitors, and keeps separate device watchers for video, audio
 * and barcode devices.
 */
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Video;

namespace Pelravel.Responder.Core.Media.Capture.Media;

public interface IEvidenceMediaCaptureService
{
    IMediaDeviceMonitor VideoDeviceWatcher { get; }
    IMediaDeviceMonitor AudioDeviceWatcher { get; }
    IMediaDeviceMonitor BarcodeDeviceWatcher { get; }

    public IAudioRecordingMonitor CreateAudioRecordingMonitor();
    public IVideoPreviewMonitor CreateVideoPreviewMonitor();


    public IEvidenceMediaCapture CreateAudioCapture(IMediaDeviceInfo deviceInfo, IAudioRecordingMonitor? recordingMonitor);
    /// <summary>
    /// Video capture takes an audio recording monitor rather than a video preview monitor, while
    /// photo capture takes the preview monitor. Either monitor may be null.
    /// </summary>
    public IEvidenceMediaCapture CreateVideoCapture(IMediaDeviceInfo deviceInfo, IAudioRecordingMonitor? recordingMonitor);
    public IEvidenceMediaCapture CreatePhotoCapture(IMediaDeviceInfo deviceInfo, IVideoPreviewMonitor? recordingMonitor);
    }
