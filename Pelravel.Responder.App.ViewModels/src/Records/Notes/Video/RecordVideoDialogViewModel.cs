/*
 * Specialises the record-media dialog for video: the constructor passes the capture service's
 * video device watcher to the base dialog, and CreateCapture builds a video capture for the chosen
 * device, handing it the given audio recording monitor. Device choice and dialog state go to
 * RecordMediaDialogViewModel unchanged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Video
{
    public class RecordVideoDialogViewModel : RecordMediaDialogViewModel
    {
        public RecordVideoDialogViewModel(IEvidenceMediaCaptureService captureService,
            IMediaDeviceChoiceSelector deviceChoiceSelector,
            MediaDialogState audioDialogState,
            IUiContext uiContext,
            ILogger<RecordVideoDialogViewModel> logger) : base(captureService, deviceChoiceSelector, captureService.VideoDeviceWatcher, audioDialogState, uiContext, logger)
        {
        }

        protected override IEvidenceMediaCapture CreateCapture(IEvidenceMediaCaptureService captureService, IMediaDeviceInfo device, IAudioRecordingMonitor recordingMonitor)
        {
            return captureService.CreateVideoCapture(device, recordingMonitor);
        }
    }
}
