/*
 * Runs a recording dialog for a note. Open binds the note, builds a capture and a volume monitor
 * for the selected device, and starts monitoring, so volume levels arrive before any recording
 * starts. StartRecording begins a capture and adds a media item to the note. The capture's status
 * changes are dispatched to the UI context and become IsRecording: when it turns true a
 * half-second duration timer starts, and when it turns false everything is torn down and a
 * playback message is published for the recorded item. A device change rebuilds the monitor and
 * capture, closing makes the stop path skip playback, and subclasses choose the capture kind
 * through CreateCapture.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Messages;
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Media
{
    public abstract class RecordMediaDialogViewModel : BaseMediaDialogViewModel
    {
        private readonly IEvidenceMediaCaptureService _evidenceMediaCaptureService;
        /// <summary>
        /// Capture for the selected device; it is null when no device is selected or after cleanup,
        /// which makes CanAddMedia false and turns Start/StopRecording into no-ops.
        /// </summary>
        private IEvidenceMediaCapture _capture;
        /// <summary>
        /// Shared dialog state that mirrors IsRecording on every change.
        /// </summary>
        private readonly MediaDialogState _audioDialogState;
        private NoteViewModel _noteViewModel;
        private INoteItem _noteItem;
        /// <summary>
        /// Evidence item and note item from the last StartRecording, read on the stop path to build
        /// the playback message.
        /// </summary>
        private IEvidenceItem _evidenceItem;
        private ActionCommandBase _stopRecordingCommand;
        private ActionCommandBase _startRecordingCommand;
        private DateTimeOffset? _recordingStartTime;
   
        private Timer _durationTimer;
        /// <summary>
        /// Set by OnClosed and cleared by Open; while it is set, the stop path calls OnClosed
        /// instead of opening playback.
        /// </summary>
        private bool _isClosing;
        private bool _isRecording;
        private TimeSpan? _recordingDuration;
        private double _volume;
        private IAudioRecordingMonitor _monitor;

        protected RecordMediaDialogViewModel(IEvidenceMediaCaptureService evidenceMediaCaptureService,
            IMediaDeviceChoiceSelector deviceChoiceSelector,
            IMediaDeviceMonitor deviceMonitor,
            MediaDialogState audioDialogState,
            IUiContext uiContext,
            ILogger<RecordMediaDialogViewModel> logger) : base(logger, uiContext)
        {
            _evidenceMediaCaptureService = evidenceMediaCaptureService;
            _audioDialogState = audioDialogState;
            DeviceChoice = deviceChoiceSelector;
            // The selector is initialized with the device monitor here, before Open subscribes to
            // its selection event.
            DeviceChoice.Initialize(deviceMonitor);
        }
        public IMediaDeviceChoiceSelector DeviceChoice { get; }
        public bool IsRecording
        {
            get => _isRecording;
            set
            {
                // SetProperty returns true only on an actual change, so repeated Capturing
                // statuses do not restart the timer and repeated stops do not reopen playback.
                if (SetProperty(ref _isRecording, value))
                {
                    OnIsRecordingChanged();
                }
            }
        }

        public TimeSpan? RecordingDuration
        {
            get => _recordingDuration;
            set => SetProperty(ref _recordingDuration, value);
        }

        /// <summary>
        /// Created once and cached; the extra log scope records the note and the selected device's
        /// name.
        /// </summary>
        public ICommand StartRecordingCommand =>
            _startRecordingCommand ??= CreateCommand(UserAction.CreateAudio, StartRecording)
                .WithAdditionalScopes(AddUserActionLogScopes);

        public ICommand StopRecordingCommand =>
            _stopRecordingCommand ??= CreateCommand(UserAction.StopRecording, StopRecording)
                .WithAdditionalScopes(AddUserActionLogScopes);

        private void AddUserActionLogScopes(ILogScope s)
        {
            s.Note(_noteViewModel?.Note).AddProperty("recordingDevice", DeviceChoice?.SelectedDevice?.Name);
        }

        public double Volume
        {
            get { return _volume; }
            set { SetProperty(ref _volume, value); }
        }

        public bool CanAddMedia
        {
            get
            {
                // A device must be both selected and enabled; a selected but disabled device still
                // blocks adding media.
                var hasDevice = DeviceChoice?.SelectedDevice != null && DeviceChoice.SelectedDevice.IsEnabled;

                return _noteViewModel != null && _capture != null && hasDevice;
            }
        }

        public void Open(NoteViewModel noteContext)
        {
            // OnClosed first tears down any previous session (device handler, monitor, capture),
            // so reopening does not subscribe twice; because it sets _isClosing, the flag is
            // cleared on the next line.
            OnClosed();
            _isClosing = false;
            _noteViewModel = noteContext;
            // With no selected device, _capture stays null until a selection change triggers
            // CreateCurrentCapture.
            CreateCurrentCapture();

            DeviceChoice.OnSelectedDeviceChanged += DeviceChoiceOnSelectedDeviceChanged;

            RaisePropertyChanged(nameof(CanAddMedia));
        }

        public void StartRecording()
        {
            if (_capture != null)
            {
                // The capture creates the evidence item and the note gets a media item for it;
                // IsRecording only changes later, when the capture reports its status.
                _evidenceItem = _capture.StartCapture();
                _noteItem = _noteViewModel.AddMediaNote(_evidenceItem);
            }
        }

        public void StopRecording()
        {
            _capture?.StopCapture();
        }

        private void StartTimer()
        {
            _recordingStartTime = DateTimeOffset.Now;
            // Due time 0 with a 500 ms period, so the first tick comes at once and
            // RecordingDuration then updates twice a second, for example showing 1.5 s on the
            // fourth tick.
            _durationTimer = new Timer(UpdateDuration, null, 0, 500);
        }

        private void UpdateDuration(object state)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                if (_durationTimer != null && _recordingStartTime.HasValue)
                {
                    var startTime = _recordingStartTime.Value;
                    RecordingDuration = DateTimeOffset.Now.Subtract(startTime);
                }
            });
        }

        private void HandleCaptureStatusChanged(object sender, EventArgs e)
        {
             // Status events are handled through the UI dispatch service, so IsRecording and its
             // side effects run there.
             _uiContext.DispatchService.InvokeAsync(OnStatusChanged);
        }

        private void OnStatusChanged()
        {
            if (_capture != null)
            {
                // An error shows a toast; because the status is then not Capturing, IsRecording
                // becomes false and the stop path runs.
                if (_capture.Status == CapturingStatus.Failed)
                {
                    _uiContext.ToastNotificationService.ShowError(Resources.Notes_MediaRecordFailed);
                }

                IsRecording = _capture.Status == CapturingStatus.Recording;
            }
            else
            {
                IsRecording = false;
            }

            RaisePropertyChanged(nameof(CanAddMedia));
        }

        private void OnIsRecordingChanged()
        {
            // The shared state is updated before the start or stop side effects run.
            _audioDialogState.IsRecording = IsRecording;
            
            if (IsRecording)
            {
                OnRecordingStarted();
            }
            else
            {
                OnRecordingStopped();
            }
            
            RaisePropertyChanged(nameof(CanAddMedia));
        }

        private void OnRecordingStarted()
        {
            // Any earlier timer is disposed first, so only one timer updates the duration.
            DisposeDuration();
            StartTimer();
        }

        private void OnRecordingStopped()
        {
            // Both values are read before Cleanup, which detaches the device handler and disposes
            // the capture; the dialog must go through Open again before another recording.
            var evidenceItem = _evidenceItem;
            var evidenceItemInfo = CreateEvidenceItemInfo(_noteItem);

            Cleanup();
            OpenPlaybackDialog(evidenceItem, evidenceItemInfo);
        }

        private void OpenPlaybackDialog(IEvidenceItem evidenceItem, IEvidenceItemInfo evidenceItemInfo)
        {
            // Playback opens only when the dialog is not closing and a recording was started;
            // otherwise the dialog closes.
            if (!_isClosing && evidenceItem != null)
            {
                _uiContext.Messenger.Publish(new MediaPlaybackMessage(
                    evidenceItem, 
                    evidenceItemInfo, 
                    MediaPlaybackAction.Pause));
            }
            else
            {
                OnClosed();
            }
        }

        private IEvidenceItemInfo CreateEvidenceItemInfo(INoteItem noteItem)
        {
            // A null or non-media note item yields null info, and the message is still published
            // with it.
            if (noteItem is not IMediaNoteItem mediaNote)
            {
                return null;
            }
            
            return _uiContext.CreateNoteEvidenceItemInfo(noteItem.Parent, mediaNote.EvidenceItem);
        }

        private void DeviceChoiceOnSelectedDeviceChanged(object sender, EventArgs e)
        {
            // If a recording is running, CleanupRecording sets IsRecording to false, which runs
            // the stop path; the dialog is then torn down and no new capture is built.
            var wasRecording = IsRecording;
            CleanupRecording();
            if (wasRecording)
            {
                return;
            }
            CreateCurrentCapture();
            RaisePropertyChanged(nameof(CanAddMedia));
        }

        private void MonitorOnVolumeChanged(object sender, double e)
        {
            SetVolume(e);
        }

        private void SetVolume(double volume)
        {
            // Negative infinity is replaced with the finite floor of -10000; every other value,
            // positive or negative, passes through unchanged.
            if (double.IsNegativeInfinity(volume))
            {
                Volume = -10000; //Arbitrary minimum value
            }
            else
            {
                Volume = volume;
            }
        }

        private void CreateCurrentCapture()
        {
            var device = DeviceChoice?.SelectedDevice;

            if (device != null)
            {
                // A new monitor is made for each capture, and its volume handler is attached
                // before the capture uses it.
                _monitor = _evidenceMediaCaptureService.CreateAudioRecordingMonitor();
                _monitor.VolumeChanged += MonitorOnVolumeChanged;
                var captureService = _evidenceMediaCaptureService;
                _capture = CreateCapture(captureService, device, _monitor);
              
                _capture.StatusChanged += HandleCaptureStatusChanged;
                // Monitoring starts at once, so Volume updates before StartRecording is called.
                _capture.StartMonitoring();
            }
        }

        /// <summary>
        /// Builds the capture for the given device and monitor; the result is used without a null
        /// check when StatusChanged is subscribed.
        /// </summary>
        protected abstract IEvidenceMediaCapture CreateCapture(IEvidenceMediaCaptureService captureService,
            IMediaDeviceInfo device,
            IAudioRecordingMonitor recordingMonitor);

        private void DisposeDuration()
        {
            _durationTimer?.Dispose();
            _durationTimer = null;

            // A null duration clears the display.
            RecordingDuration = null;
        }

        private void Cleanup()
        {
            // Detached so that device changes after cleanup do not build a new capture.
            DeviceChoice.OnSelectedDeviceChanged -= DeviceChoiceOnSelectedDeviceChanged;

            CleanupRecording();

            _noteViewModel = null;
        }

        private void CleanupRecording()
        {
            CleanupCurrentMonitor();
            CleanupCurrentCapture();

            DisposeDuration();

            IsRecording = false;
            // After cleanup Volume is the lowest double, below the -10000 floor that SetVolume
            // uses.
            Volume = double.MinValue;
        }

        private void CleanupCurrentMonitor()
        {
            if (_monitor != null)
            {
                _monitor.VolumeChanged -= MonitorOnVolumeChanged;
                _monitor = null;
            }
        }

        private void CleanupCurrentCapture()
        {
            if (_capture != null)
            {
                // The handler is detached before Dispose, so the disposed capture no longer drives
                // IsRecording.
                _capture.StatusChanged -= HandleCaptureStatusChanged;
                _capture.Dispose();
                _capture = null;
            }
        }

        public override void OnClosed()
        {
            base.OnClosed();
             
            // The flag is set before Cleanup, so an active recording ended by cleanup closes the
            // dialog instead of opening playback.
            _isClosing = true;

            Cleanup();
        }
    }
}
