/*
 * Adapts the generic recording dialog to audio. It hands the capture service's audio device
 * watcher to the base class and, when the base asks for a capture, returns an audio capture for
 * the chosen device.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.ViewModels.Notes.Media;

namespace Pelravel.Responder.Records.ViewModels.Notes.Audio
{
    public class RecordAudioDialogViewModel : RecordMediaDialogViewModel
    {
        public RecordAudioDialogViewModel(
            IEvidenceMediaCaptureService captureService,
            IMediaDeviceChoiceSelector deviceChoiceSelector,
            MediaDialogState audioDialogState,
            IUiContext uiContext,
            ILogger<RecordAudioDialogViewModel> logger)
            : base(captureService, deviceChoiceSelector, captureService.AudioDeviceWatcher, audioDialogState, uiContext, logger)
        {
        }

        protected override IEvidenceMediaCapture CreateCapture(IEvidenceMediaCaptureService captureService, IMediaDeviceInfo device, IAudioRecordingMonitor? recordingMonitor)
        {
            // The optional recording monitor is passed through unchanged and may be null.
            return captureService.CreateAudioCapture(device, recordingMonitor);
        }
    }
}
