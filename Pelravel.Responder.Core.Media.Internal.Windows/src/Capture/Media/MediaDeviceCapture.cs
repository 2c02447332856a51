/*
 * Drives one low-lag recording from a Windows MediaCapture device into a caller-supplied stream.
 * InitializeAsync must complete before CaptureAsync, which prepares and starts the recording and
 * then waits on a completion source instead of returning once recording begins. StopAsync, the
 * device's Failed event and Dispose each complete that source, so whichever runs first ends the
 * pending CaptureAsync. Device failures are also re-raised through Failed with the device's
 * message.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Windows.Media.Capture;
using Windows.Media.Capture.Core;
using Windows.Media.MediaProperties;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media
{
    public class MediaDeviceCapture : IMediaDeviceCapture, IDisposable
    {
        private readonly ILogger _logger;
        private readonly MediaCaptureInitializationSettings _settings;
        private readonly MediaEncodingProfile _profile;
        private LowLagMediaRecording _recording;
        /// <summary>
        /// Created once per instance, so once completed, any later CaptureAsync returns as soon as
        /// its recording starts.
        /// </summary>
        private readonly TaskCompletionSource<bool> _recordingCompletionSource;

        public MediaCapture MediaCapture { get; }

        public event EventHandler<string> Failed;

        public MediaDeviceCapture(
            ILogger logger,
            MediaCaptureInitializationSettings settings,
            MediaEncodingProfile profile
        )
        {
            _logger = logger;
            _settings = settings;
            _profile = profile;
            _recordingCompletionSource = new TaskCompletionSource<bool>();

            MediaCapture = new MediaCapture();
            MediaCapture.Failed += OnCaptureFailed;
        }

        public async Task InitializeAsync()
        {
            _logger.LogInformation("Initializing device capture");
            await MediaCapture.InitializeAsync(_settings);
        }

        public async Task CaptureAsync(Stream stream)
        {
            _logger.LogInformation("Starting device capture");
            _recording = await MediaCapture.PrepareLowLagRecordToStreamAsync(
                _profile,
                stream.AsRandomAccessStream()
            );
            await _recording.StartAsync();
            // Keeps this call pending for the whole recording, until StopAsync, a failure or
            // Dispose completes the source.
            await _recordingCompletionSource.Task;
        }

        public async Task<TimeSpan> StopAsync()
        {
            _logger.LogInformation("Stopping device capture");
            // With no recording assigned, the result is zero duration and the source is left
            // untouched, so a CaptureAsync still preparing keeps waiting.
            if (_recording is not null)
            {
                var results = await _recording.StopWithResultAsync();
                // FinishAsync releases the prepared recording's resources before the reference is
                // cleared.
                await _recording.FinishAsync();
                _recording = null;
                // TrySetResult tolerates a source already completed by a failure or an earlier
                // stop.
                _recordingCompletionSource.TrySetResult(true);
                return results.RecordDuration;
            }

            return TimeSpan.Zero;
        }

        private void OnCaptureFailed(MediaCapture sender, MediaCaptureFailedEventArgs args)
        {
            // CaptureAsync discards the bool, so callers learn of the failure only through Failed.
            _recordingCompletionSource.TrySetResult(false);
            _logger.LogError(
                "Device capture failed, {code}, {message}",
                args.Code,
                args.Message
            );
            Failed?.Invoke(this, args.Message);
        }

        public void Dispose()
        {
            _logger.LogInformation("Disposing device capture");
            // Releases any waiting CaptureAsync before the device is disposed.
            _recordingCompletionSource.TrySetResult(true);
            MediaCapture?.Dispose();
            _recording = null;
        }
    }
}
