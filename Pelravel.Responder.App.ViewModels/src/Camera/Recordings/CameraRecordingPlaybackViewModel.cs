/*
 * Plays back one camera recording after navigation supplies it under the "Recording" parameter.
 * OnNavigatedTo subscribes to the recording's Updated event, and each update is dispatched to the
 * UI thread where Refresh rebuilds title, start time and stream list. Every stream is wrapped in a
 * CameraStreamViewModel carrying the camera service's current auth token, and the first stream
 * becomes the selection. Destroy detaches from the recording.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Camera.Recordings
{
    public class CameraRecordingPlaybackViewModel : BaseNavigationViewModel
    {
        private readonly ICameraService _cameraService;
        private ICameraRecording _recording;
        private string _title;
        private DateTimeOffset? _startTime;
        /// <summary>
        /// Replaced as a whole list on every refresh rather than changed in place, so binding sees
        /// a new value.
        /// </summary>
        private List<CameraStreamViewModel> _streams;
        private CameraStreamViewModel _selectedStream;

        public CameraRecordingPlaybackViewModel(ILogger<CameraRecordingPlaybackViewModel> logger, IUiContext uiContext, ICameraService cameraService)
            : base(logger, uiContext)
        {
            _cameraService = cameraService;
        }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public DateTimeOffset? StartTime
        {
            get => _startTime;
            private set => SetProperty(ref _startTime, value);
        }

        public List<CameraStreamViewModel> Streams
        {
            get => _streams;
            private set => SetProperty(ref _streams, value);
        }

        public CameraStreamViewModel SelectedStream
        {
            get => _selectedStream;
            // Public setter lets the view switch streams; a later Refresh resets it to the first
            // stream.
            set => SetProperty(ref _selectedStream, value);
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // Assumes the parameter is present; the subscription and Refresh below dereference it
            // directly.
            _recording = p.Get<ICameraRecording>("Recording");
            _recording.Updated += RecordingOnUpdated;
            Refresh();
        }

        private void RecordingOnUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(Refresh);
        }

        private void Refresh()
        {
            // Read on every refresh, so rebuilt streams carry the token current at that moment.
            var authToken = _cameraService.GetCurrentAuthToken();
            var streams = _recording.VideoStreams
                .Select(x => new CameraStreamViewModel(x, authToken))
                .ToList();

            Title = _recording.Label;
            StartTime = _recording.StartTime;
            Streams = streams;
            // Null when the recording has no video streams.
            SelectedStream = streams.FirstOrDefault();
        }

        public override void Destroy()
        {
            _recording.Updated -= RecordingOnUpdated;
        }
    }
}
