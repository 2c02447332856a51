/*
 * Presents one recording in the recordings list: event id, label, start and stop times, duration,
 * thumbnail, and whether it is still a placeholder. The factory calls Initialize with the
 * recording, which subscribes to its Updated event; each update is dispatched to the UI thread and
 * Refresh copies the recording's values again. The thumbnail view model is created once, the first
 * time the recording is not a placeholder, and is destroyed with this item. Playback can be opened
 * only for a recording that is not a placeholder.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Camera.Navigation;
using Pelravel.Responder.App.ViewModels.Camera.Properties;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Camera.Recordings
{
    public class CameraRecordingViewModel : BaseLoggingViewModel, IParameterizedViewModel<ICameraRecording>, IDestructible
    {
        private ICameraRecording _recording;
        private string _eventId;
        private string _label;
        private CameraThumbnailViewModel _thumbnail;
        private DateTimeOffset? _startTime;
        private DateTimeOffset? _stopTime;
        private TimeSpan? _duration;
        private ActionCommandBase _showPlaybackCommand;
        private bool _isPlaceholder;

        public CameraRecordingViewModel(ILogger<CameraRecordingViewModel> logger, IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        public string EventId
        {
            get => _eventId;
            private set => SetProperty(ref _eventId, value);
        }

        public string Label
        {
            get => _label;
            private set => SetProperty(ref _label, value);
        }

        /// <summary>
        /// Text shown where there is no thumbnail: the pending text for a placeholder, otherwise
        /// the unknown text.
        /// </summary>
        public string Watermark => IsPlaceholder ? Resources.Camera_PendingRecording : Resources.Camera_Unknown;

        public CameraThumbnailViewModel Thumbnail
        {
            get => _thumbnail;
            private set => SetProperty(ref _thumbnail, value);
        }

        public DateTimeOffset? StartTime
        {
            get => _startTime;
            private set => SetProperty(ref _startTime, value);
        }

        public DateTimeOffset? StopTime
        {
            get => _stopTime;
            private set => SetProperty(ref _stopTime, value);
        }

        public TimeSpan? Duration
        {
            get => _duration;
            private set => SetProperty(ref _duration, value);
        }

        /// <summary>
        /// Created lazily; its can-execute state is re-evaluated only when IsPlaceholder changes.
        /// </summary>
        public ICommand ShowPlaybackCommand => _showPlaybackCommand ??= CreateCommand(UserAction.ShowCarCameraRecording, ShowPlayback, () => !IsPlaceholder);

        public bool IsPlaceholder
        {
            get => _isPlaceholder;
            private set
            {
                // Acts only on an actual change, so repeated refreshes with the same value leave
                // the command and Watermark untouched.
                if (SetProperty(ref _isPlaceholder, value))
                {
                    _showPlaybackCommand?.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Watermark));
                }
            }
        }

        /// <summary>
        /// Called once by the factory right after construction; every other member assumes
        /// _recording is set.
        /// </summary>
        public void Initialize(ICameraRecording recording)
        {
            _recording = recording;
            _recording.Updated += RecordingOnUpdated;
            Refresh();
        }

        private void Refresh()
        {
            EventId = _recording.EventId;
            Label = _recording.Label;
            StartTime = _recording.StartTime;
            StopTime = _recording.StopTime;
            // Computed from the values just copied, so it is always consistent with StartTime and
            // StopTime.
            Duration = CalculateDuration(StartTime, StopTime);
            IsPlaceholder = _recording.IsPlaceholder;

            // A recording that starts as a placeholder gets its thumbnail on the first update that
            // clears the flag; later updates keep the existing one.
            if (!_recording.IsPlaceholder && Thumbnail == null)
            {
                Thumbnail = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CameraThumbnailViewModel, ICameraThumbnail>(_recording.Thumbnail);
            }
        }

        /// <summary>
        /// Subtracts start from end when both are known, for example 10:00:00 to 10:02:30 gives 2
        /// minutes 30 seconds; with either missing the result is null.
        /// </summary>
        private static TimeSpan? CalculateDuration(DateTimeOffset? start, DateTimeOffset? end)
        {
            if (start.HasValue && end.HasValue)
            {
                return end.Value - start.Value;
            }

            return null;
        }

        private void RecordingOnUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(Refresh);
        }

        private void ShowPlayback()
        {
            _uiContext.NavigateRecordingPlayback(_recording);
        }

        public void Destroy()
        {
            _recording.Updated -= RecordingOnUpdated;
            // Null-conditional because a recording that stayed a placeholder never created a
            // thumbnail.
            _thumbnail?.Destroy();
        }
    }
}
