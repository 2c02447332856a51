/*
 * Sets up the media recording dialog for video. The constructor passes the capture service's video
 * device watcher to the shared base, so the device list is made up of video devices. CreateCapture
 * overrides the base hook to open a video capture for the chosen device. The audio recording
 * monitor goes along with it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.ViewModels.Notes.Media;

namespace Pelravel.Responder.Records.ViewModels.Notes.Video;

public class RecordVideoDialogViewModel : RecordMediaDialogViewModel
{
    public RecordVideoDialogViewModel(
        IEvidenceMediaCaptureService captureService,
        IMediaDeviceChoiceSelector deviceChoiceSelector,
        MediaDialogState audioDialogState,
        IUiContext uiContext,
        ILogger<RecordVideoDialogViewModel> logger)
        : base(
            captureService,
            deviceChoiceSelector,
            captureService.VideoDeviceWatcher,
            audioDialogState,
            uiContext,
            logger)
    {
    }

    protected override IEvidenceMediaCapture CreateCapture(
        IEvidenceMediaCaptureService captureService,
        IMediaDeviceInfo device,
        IAudioRecordingMonitor recordingMonitor)
    {
        // Passes the audio recording monitor through, so the video capture is created together
        // with audio level monitoring.
        return captureService.CreateVideoCapture(device, recordingMonitor);
    }
}
