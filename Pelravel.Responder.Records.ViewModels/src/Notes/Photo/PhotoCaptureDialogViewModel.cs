/*
 * Runs a dialog that shows a live camera preview and takes a photo into a note. On show it reads
 * the note from the navigation parameters, lets the device selector start watching video devices,
 * and opens a capture for the selected device. A device change tears down the current capture and
 * opens a new one. Capture status changes are marshalled to the UI thread, where they drive
 * IsRecording, the take-photo command's enabled state, and closing the dialog. Closing detaches
 * the selector handler, disposes the selector and stops the capture.
 */
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.ViewModels.Notes.Photo;

public class PhotoCaptureDialogViewModel : BaseDialogViewModel
{
    private readonly IEvidenceMediaCaptureService _mediaCaptureService;
    private readonly IUiContext _uiContext;

    /// <summary>
    /// Set in OnShown from the "Note" parameter; when it is null a taken photo is not attached to
    /// anything.
    /// </summary>
    private NoteViewModel _note;

    private object _videoPreview;
    private bool _isRecording;
    private IVideoPreviewMonitor _videoPreviewMonitor;
    private IEvidenceMediaCapture _photoCapture;

    public PhotoCaptureDialogViewModel(IEvidenceMediaCaptureService mediaCaptureService, IMediaDeviceChoiceSelector deviceChoiceSelector, IUiContext uiContext, ILogger<PhotoCaptureDialogViewModel> logger) : base(logger)
    {
        _mediaCaptureService = mediaCaptureService;
        _uiContext = uiContext;
        DeviceChoice = deviceChoiceSelector;
        DeviceChoice.OnSelectedDeviceChanged += DeviceChoiceOnSelectedDeviceChanged;
    }

    public IMediaDeviceChoiceSelector DeviceChoice { get; }

    public object VideoPreview
    {
        get => _videoPreview;
        private set
        {
            var oldValue = _videoPreview;
            // The previous value is captured before assignment, and OnVideoPreviewChanged runs
            // only when SetProperty reports an actual change.
            if (SetProperty(ref _videoPreview, value)) OnVideoPreviewChanged(oldValue, value);
        }
    }

    public bool IsRecording
    {
        get => _isRecording;
        private set => SetProperty(ref _isRecording, value);
    }

    private ActionCommand _takePhotoCommand;

    public ActionCommand TakePhotoCommand => _takePhotoCommand ?? (_takePhotoCommand = new ActionCommand(TakePhoto, CanTakePhoto));

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        _note = p.Get<NoteViewModel>("Note");

        DeviceChoice.Initialize(_mediaCaptureService.VideoDeviceWatcher);
        StartMonitoring(DeviceChoice.SelectedDevice);
    }

    /// <summary>
    /// The current capture is always stopped first, so at most one capture is subscribed at a time.
    /// With a null device nothing new is created, and the command re-query leaves Take Photo
    /// disabled.
    /// </summary>
    private void StartMonitoring(IMediaDeviceInfo mediaDeviceInfo)
    {
        StopMonitoring();

        if (mediaDeviceInfo is not null)
        {
            _videoPreviewMonitor = _mediaCaptureService.CreateVideoPreviewMonitor();
            _videoPreviewMonitor.VideoPreviewSourceUpdated += VideoPreviewMonitorOnImageSourceUpdated;

            _photoCapture = _mediaCaptureService.CreatePhotoCapture(mediaDeviceInfo, _videoPreviewMonitor);
            _photoCapture.StatusChanged += PhotoCaptureOnStatusChanged;
            _photoCapture.StartMonitoring();
        }

        TakePhotoCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Enabled only while a capture exists and is starting or monitoring, so a second photo cannot
    /// begin while one is still capturing.
    /// </summary>
    private bool CanTakePhoto()
    {
        return _photoCapture is not null && (_photoCapture.Status == CapturingStatus.CapturingStarting || _photoCapture.Status == CapturingStatus.Monitoring);
    }

    private void TakePhoto()
    {
        var evidenceItem = _photoCapture.StartCapture();
        _note?.AddMediaNote(evidenceItem);
    }

    private void DeviceChoiceOnSelectedDeviceChanged(object sender, EventArgs e)
    {
        StartMonitoring(DeviceChoice.SelectedDevice);
    }

    /// <summary>
    /// Remembers which capture raised the event. If the dispatched callback finds a different
    /// capture or none (the device was switched or the dialog closed in between), it does nothing.
    /// A status of Monitoring at dispatch time closes the dialog.
    /// </summary>
    private void PhotoCaptureOnStatusChanged(object sender, EventArgs e)
    {
        var photoCapture = _photoCapture;
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            if (_photoCapture is null || !ReferenceEquals(photoCapture, _photoCapture)) return;
            IsRecording = _photoCapture.Status == CapturingStatus.Capturing;
            TakePhotoCommand.RaiseCanExecuteChanged();

            if (_photoCapture.Status == CapturingStatus.Monitoring)
            {
                Close();
            }
        });
    }

    private void VideoPreviewMonitorOnImageSourceUpdated(object sender, EventArgs e)
    {
        VideoPreview = _videoPreviewMonitor?.VideoPreviewSource;
    }

    /// <summary>
    /// The preview monitor only loses its handler here. The capture is disposed and cleared, so
    /// CanTakePhoto turns false.
    /// </summary>
    private void StopMonitoring()
    {
        if (_videoPreviewMonitor is not null)
        {
            _videoPreviewMonitor.VideoPreviewSourceUpdated -= VideoPreviewMonitorOnImageSourceUpdated;
        }

        if (_photoCapture is not null)
        {
            _photoCapture.StatusChanged -= PhotoCaptureOnStatusChanged;
            _photoCapture.Dispose();
            _photoCapture = null;
        }

        IsRecording = false;
        TakePhotoCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Hook for derived classes; it is empty here.
    /// </summary>
    protected virtual void OnVideoPreviewChanged(object oldValue, object value)
    {

    }

    public override void OnClosed()
    {
        DeviceChoice.OnSelectedDeviceChanged -= DeviceChoiceOnSelectedDeviceChanged;
        DeviceChoice.Dispose();
        StopMonitoring();
    }
}
