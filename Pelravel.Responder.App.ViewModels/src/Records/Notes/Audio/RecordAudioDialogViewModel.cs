/*
 * Specialises the shared media recording dialog for audio. The constructor gives the base class
 * the capture service's audio device watcher. The override builds an audio capture for the chosen
 * device, using the recording monitor supplied by the base class.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Audio;

/// <summary>
/// The viewmodel for the dialog that records audio evidence.
/// </summary>
public class RecordAudioDialogViewModel : RecordMediaDialogViewModel
{
    /// <summary>
    /// Creates a new <see cref="RecordAudioDialogViewModel"/>.
    /// </summary>
    public RecordAudioDialogViewModel(IEvidenceMediaCaptureService captureService, IMediaDeviceChoiceSelector deviceChoiceSelector, MediaDialogState audioDialogState, IUiContext uiContext, ILogger<RecordAudioDialogViewModel> logger)
        : base(captureService, deviceChoiceSelector, captureService.AudioDeviceWatcher, audioDialogState, uiContext, logger)
    {
    }

    /// <inheritdoc/>
    protected override IEvidenceMediaCapture CreateCapture(IEvidenceMediaCaptureService captureService, IMediaDeviceInfo device, IAudioRecordingMonitor recordingMonitor)
    {
        // The device and monitor are passed unchanged to the capture service.
        return captureService.CreateAudioCapture(device, recordingMonitor);
    }
}
