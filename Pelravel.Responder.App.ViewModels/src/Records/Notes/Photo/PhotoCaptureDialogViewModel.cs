/*
 * Runs a camera dialog that previews the chosen device and takes a photo for a note. OnShown reads
 * the note, initializes the device selector from the capture service's video device watcher and
 * starts monitoring the selected device. Changing the device tears down the old capture and builds
 * a new one. Taking a photo adds the returned evidence item to the note, and the dialog closes
 * itself once the capture reports Stopped. OnClosed unhooks and disposes the selector, then stops
 * monitoring.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Photo
{
    public class PhotoCaptureDialogViewModel : BaseDialogViewModel
    {
        public PhotoCaptureDialogViewModel(
            IEvidenceMediaCaptureService mediaCaptureService,
            IMediaDeviceChoiceSelector deviceChoiceSelector,
            IUiContext uiContext,
            ILogger<PhotoCaptureDialogViewModel> logger) : base(logger, uiContext)
        {
            _mediaCaptureService = mediaCaptureService;
            DeviceChoice = deviceChoiceSelector;

            // Subscribed here and removed in OnClosed; each selection change restarts monitoring
            // on the new device.
            DeviceChoice.OnSelectedDeviceChanged += DeviceChoiceOnSelectedDeviceChanged;
        }

        public IMediaDeviceChoiceSelector DeviceChoice { get; }

        public object VideoPreview
        {
            get => _videoPreview;
            private set
            {
                var existingVideoPreview = _videoPreview;
                // The old preview is kept so the hook receives both values, and the hook runs only
                // when the value actually changed.
                if (SetProperty(ref _videoPreview, value))
                {
                    OnVideoPreviewChanged(existingVideoPreview, value);
                }
            }
        }

        public bool IsRecording
        {
            get => _isRecording;
            private set => SetProperty(ref _isRecording, value);
        }

        public LoggingActionCommand TakePhotoCommand =>
            _takePhotoCommand ?? (_takePhotoCommand = CreateCommand(UserAction.TakePhoto, TakePhoto,
                                                          CanTakePhoto));

        public override void OnShown(Infrastructure.ViewModels.Navigation.Models.NavigationParameters p)
        {
            base.OnShown(p);

            _note = p.Get<NoteViewModel>("Note");

            DeviceChoice.Initialize(_mediaCaptureService.VideoDeviceWatcher);

            StartMonitoring(DeviceChoice.SelectedDevice);
        }

        private void StartMonitoring(IMediaDeviceInfo mediaDeviceInfo)
        {
            // Always releases the current capture first, so two captures never run at once. A null
            // device leaves no capture, which disables TakePhoto.
            StopMonitoring();
            if (mediaDeviceInfo != null)
            {
                _videoPreviewMonitor = _mediaCaptureService.CreateVideoPreviewMonitor();
                _videoPreviewMonitor.VideoPreviewSourceUpdated += VideoPreviewMonitorOnImageSourceUpdated;
                _photoCapture = _mediaCaptureService.CreatePhotoCapture(
                    mediaDeviceInfo, _videoPreviewMonitor);
                _photoCapture.StatusChanged += PhotoCaptureOnStatusChanged;
                _photoCapture.StartMonitoring();
            }

            // Whether TakePhoto is available depends on the capture object, so it is recomputed
            // after that object is replaced or removed.
            TakePhotoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Allowed while previewing or after a finished capture; any other status, or having no
        /// device, disables the command.
        /// </summary>
        private bool CanTakePhoto() => _photoCapture != null && (_photoCapture.Status == CapturingStatus.Monitoring ||
                                                                 _photoCapture.Status ==
                                                                 CapturingStatus.Idle);

        private void TakePhoto()
        {
            IEvidenceItem evidenceItem = _photoCapture.StartCapture();

            // With no note passed in, the photo is taken but not attached anywhere.
            _note?.AddMediaNote(evidenceItem);
        }

        private void DeviceChoiceOnSelectedDeviceChanged(object sender, EventArgs e)
        {
            StartMonitoring(DeviceChoice.SelectedDevice);
        }

        private void PhotoCaptureOnStatusChanged(object sender, EventArgs e)
        {
            // Handled through the UI dispatcher because the handler updates bound properties and
            // the command state.
            var photoCapture = _photoCapture;
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                if (photoCapture == null || !ReferenceEquals(photoCapture, _photoCapture))
                {
                    return;
                }

                IsRecording = _photoCapture.Status == CapturingStatus.Recording;
                TakePhotoCommand.RaiseCanExecuteChanged();

                // Close dialog only if video capture has finished "recording" (aka taking the picture...)
                if (_photoCapture.Status == CapturingStatus.Idle)
                {
                    Close();
                }
            });
        }

        private void VideoPreviewMonitorOnImageSourceUpdated(object sender, EventArgs e)
        {
            // Publishes the monitor's latest preview source to the view through VideoPreview.
            VideoPreview = _videoPreviewMonitor?.VideoPreviewSource;
        }

        private void StopMonitoring()
        {
            if (_videoPreviewMonitor != null)
            {
                _videoPreviewMonitor.VideoPreviewSourceUpdated -= VideoPreviewMonitorOnImageSourceUpdated;
            }

            if (_photoCapture != null)
            {
                _photoCapture.StatusChanged -= PhotoCaptureOnStatusChanged;
                // The capture is disposed and cleared and IsRecording is reset, so the dialog is
                // idle whether a new device follows or the dialog is closing.
                _photoCapture.Dispose();
                _photoCapture = null;
            }

            IsRecording = false;
            TakePhotoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Empty hook for subclasses, called with the previous and the new preview object after
        /// VideoPreview changes.
        /// </summary>
        protected virtual void OnVideoPreviewChanged(object oldValue, object value)
        {
        }

        public override void OnClosed()
        {
            // The handler is removed before disposal so that a late device change cannot restart
            // monitoring after the dialog has closed.
            DeviceChoice.OnSelectedDeviceChanged -= DeviceChoiceOnSelectedDeviceChanged;
            DeviceChoice.Dispose();

            StopMonitoring();
        }

        private readonly IEvidenceMediaCaptureService _mediaCaptureService;
        private NoteViewModel _note;
        private object _videoPreview;
        private IVideoPreviewMonitor _videoPreviewMonitor;
        private IEvidenceMediaCapture _photoCapture;
        private bool _isRecording;
        private LoggingActionCommand _takePhotoCommand;
    }
}
