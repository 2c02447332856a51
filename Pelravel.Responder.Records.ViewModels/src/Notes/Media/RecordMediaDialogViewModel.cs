/*
 * Base for dialogs that record audio into a note through a chosen device. Open clears any previous
 * session, keeps the note, creates a monitor and a capture for the selected device, starts
 * monitoring, and then follows device changes. The capture's status events are handled on the UI
 * dispatcher and set IsRecording. Starting a recording runs a half-second duration timer; stopping
 * tears down the capture and publishes a playback message for the recorded item. Subclasses only
 * decide how the capture is created from the service, the device and the monitor.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Messages;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using Resources = Pelravel.Responder.Records.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Records.ViewModels.Notes.Media;

public abstract class RecordMediaDialogViewModel : BaseMediaDialogViewModel
{
    #region Fields

    private readonly IEvidenceMediaCaptureService _evidenceMediaCaptureService;
    private IEvidenceMediaCapture _capture;
    private readonly MediaDialogState _audioDialogState;
    private readonly IUiContext _uiContext;
    private readonly ILogger _logger;

    private NoteViewModel _noteViewModel;
    private INoteItem _noteItem;
    private ActionCommand _stopRecordingCommand;
    private ActionCommand _startRecordingCommand;
    private DateTimeOffset? _recordingStartTime;
    private TimeSpan? _recordingDuration;
    private System.Threading.Timer _durationTimer;
    private bool _isClosing;
    private bool _isRecording;
    private double _volume;
    private IAudioRecordingMonitor _monitor;

    #endregion

    #region Constructors

    protected RecordMediaDialogViewModel(IEvidenceMediaCaptureService evidenceMediaCaptureService,
        IMediaDeviceChoiceSelector deviceChoiceSelector,
        IMediaDeviceMonitor deviceMonitor,
        MediaDialogState audioDialogState,
        IUiContext uiContext,
        ILogger logger)
    {
        _evidenceMediaCaptureService = evidenceMediaCaptureService;
        _audioDialogState = audioDialogState;
        _uiContext = uiContext;
        _logger = logger;
        DeviceChoice = deviceChoiceSelector;
        DeviceChoice.Initialize(deviceMonitor);
    }

    /// <summary>
    /// Called from CreateCurrentCapture with a freshly made monitor that is already subscribed for
    /// volume changes.
    /// </summary>
    protected abstract IEvidenceMediaCapture CreateCapture(IEvidenceMediaCaptureService captureService,
        IMediaDeviceInfo device,
        IAudioRecordingMonitor recordingMonitor);

    #endregion

    #region Public Properties

    public IMediaDeviceChoiceSelector DeviceChoice { get; }

    public bool IsRecording
    {
        get => _isRecording;
        set
        {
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

    public ActionCommand StartRecordingCommand => _startRecordingCommand ??= new ActionCommand(StartRecording);

    public ActionCommand StopRecordingCommand => _stopRecordingCommand ??= new ActionCommand(StopRecording);

    public double Volume
    {
        get { return _volume; }
        set
        {
            SetProperty(ref _volume, value);
        }
    }

    #endregion

    #region Public Methods

    public bool CanAddMedia
    {
        get
        {
            // True only with a note, a capture, and a selected device that is enabled.
            var hasMic = DeviceChoice?.SelectedDevice != null && DeviceChoice.SelectedDevice.IsEnabled;
            return _noteViewModel != null && _capture != null && (hasMic);
        }
    }

    public void Open(NoteViewModel noteContext)
    {
        // OnClosed first clears any earlier session and sets _isClosing. The flag is reset
        // straight after so the new session can open playback.
        OnClosed();
        _isClosing = false;
        _noteViewModel = noteContext;
        CreateCurrentCapture();
        DeviceChoice.OnSelectedDeviceChanged += DeviceChoiceOnSelectedDeviceChanged;
        RaisePropertyChanged(nameof(CanAddMedia));
    }

    public void StartRecording()
    {
        if (_capture != null)
        {
            // Relies on Open having set the note. The started item is added as a media note and
            // remembered for playback.
            var item = _capture.StartCapture();
            _noteItem = _noteViewModel.AddMediaNote(item);
        }
    }

    public void StopRecording()
    {
        _capture?.StopCapture();
    }

    #endregion

    #region Private Methods

    private void StartTimer()
    {
        _recordingStartTime = DateTimeOffset.Now;
        // Fires at once and then every 500 ms on a thread-pool thread.
        _durationTimer = new System.Threading.Timer(UpdateDuration, null, 0, 500);
    }

    private void UpdateDuration(object state)
    {
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            // The start time is read on the dispatcher, so a tick queued just before
            // DisposeDuration cleared it leaves the duration unchanged. Example: a tick 1.5
            // seconds after the start sets RecordingDuration to 1.5 seconds.
            var startTime = _recordingStartTime;
            if (startTime.HasValue)
            {
                RecordingDuration = DateTimeOffset.Now.Subtract(startTime.Value);
            }
        });
    }

    private void HandleCaptureStatusChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(OnStatusChanged);
    }

    private void OnStatusChanged()
    {
        if (_capture != null)
        {
            // An Error status shows a toast and, because it is not Capturing, also ends recording.
            if (_capture.Status == CapturingStatus.Error)
            {
                _uiContext.ToastNotificationService.ShowError(Resources.Notes_MediaRecordFailed);
            }
            IsRecording = _capture.Status == CapturingStatus.Capturing;
        }
        else
        {
            IsRecording = false;
        }
        RaisePropertyChanged(nameof(CanAddMedia));
    }

    private void OnIsRecordingChanged()
    {
        // Mirrors the flag into the shared dialog state before starting or stopping the timer.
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
        DisposeDuration();
        StartTimer();
    }

    private void OnRecordingStopped()
    {
        var noteItem = _noteItem;
        // The item is read before Cleanup. IsRecording is already false here, so the IsRecording =
        // false inside Cleanup changes nothing and does not re-enter this method.
        Cleanup();
        OpenPlaybackDialog(noteItem);
    }

    private void OpenPlaybackDialog(INoteItem noteItem)
    {
        // While closing, or when the item is not a media note item, the dialog closes instead of
        // publishing the pause playback message.
        if (!_isClosing && noteItem is IMediaNoteItem mediaNoteItem)
        {
            _uiContext.Messenger.Publish(new MediaPlaybackMessage(mediaNoteItem, MediaPlaybackAction.Pause));
        }
        else
        {
            OnClosed();
        }
    }

    private void DeviceChoiceOnSelectedDeviceChanged(object sender, EventArgs e)
    {
        var wasRecording = IsRecording;
        // If recording, the cleanup's IsRecording = false runs the stop path, which unsubscribes
        // from device changes and opens playback, so no new capture is made. Otherwise a capture
        // is built on the new device.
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
        // Negative infinity is replaced by -10000 before it reaches the property.
        if (double.IsNegativeInfinity(volume))
        {
            Volume = -10000;
        }
        else
        {
            Volume = volume;
        }
    }

    private void CreateCurrentCapture()
    {
        var device = DeviceChoice?.SelectedDevice;
        // With no selected device, no monitor or capture is made, so CanAddMedia stays false.
        if (device != null)
        {
            _monitor = _evidenceMediaCaptureService.CreateAudioRecordingMonitor();
            _monitor.VolumeChanged += MonitorOnVolumeChanged;
            _capture = CreateCapture(_evidenceMediaCaptureService, device, _monitor);
            _capture.StatusChanged += HandleCaptureStatusChanged;
            _capture.StartMonitoring();
        }
    }

    private void DisposeDuration()
    {
        _recordingStartTime = null;
        _durationTimer?.Dispose();
        _durationTimer = null;
        RecordingDuration = null;
    }

    #endregion

    #region Cleanup

    private void Cleanup()
    {
        // Besides tearing down the recording, this stops following device changes and drops the
        // note.
        DeviceChoice.OnSelectedDeviceChanged -= DeviceChoiceOnSelectedDeviceChanged;
        CleanupRecording();
        _noteViewModel = null;
    }

    private void CleanupRecording()
    {
        // Handlers are detached and the capture disposed before IsRecording is cleared, so the
        // stop path that clearing may trigger finds nothing left to release.
        CleanupCurrentMonitor();
        CleanupCurrentCapture();
        DisposeDuration();
        IsRecording = false;
        Volume = double.MinValue;
    }

    public override void OnClosed()
    {
        base.OnClosed();
        _isClosing = true;
        Cleanup();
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
            _capture.StatusChanged -= HandleCaptureStatusChanged;
            _capture.Dispose();
            _capture = null;
        }
    }

    #endregion
}
