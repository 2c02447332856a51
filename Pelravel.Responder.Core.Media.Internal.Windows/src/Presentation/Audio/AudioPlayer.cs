/*
 * Wraps a Windows MediaPlayer to play back one audio evidence item, passing on its duration,
 * position and state events and keeping the item's playing flag in step. The source is loaded once
 * through InitializeAsync. Play, Pause and Stop first wait on the same one-slot semaphore, so
 * commands given while loading is under way are held until it ends. Inactivity reported by the
 * detection service stops playback. Dispose detaches the handlers, releases the player and its
 * source, and clears the field so later property reads return defaults.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Media.Core;
using Windows.Media.Playback;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Audio;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Presentation.Audio
{
    public class AudioPlayer : IAudioPlayer, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IInactivityDetectionService _inactivityDetectionService;
        private readonly IEvidenceItem _evidenceItem;
        /// <summary>
        /// This one-slot semaphore is shared by initialization and the initialized check, which
        /// puts control commands after source loading.
        /// </summary>
        private readonly SemaphoreSlim _lock;

        /// <summary>
        /// The field is nullable because Dispose sets it to null, and members other than
        /// initialization check it before use.
        /// </summary>
        private MediaPlayer? _mediaPlayer;
        /// <summary>
        /// Set true once loading ends, whether or not it succeeded, so commands still go ahead
        /// after a failed load.
        /// </summary>
        private bool _isInitialized;

        public AudioPlayer(MediaPlayer mediaPlayer, IEvidenceItem evidenceItem,
            IInactivityDetectionService inactivityDetectionService, ILogger logger)
        {
            _mediaPlayer = mediaPlayer;
            _evidenceItem = evidenceItem;
            _inactivityDetectionService = inactivityDetectionService;
            _logger = logger;
            _lock = new SemaphoreSlim(initialCount: 1, maxCount: 1);

            _inactivityDetectionService.InactivityDetected += InactivityDetectionServiceOnInactivityDetected;
            _mediaPlayer.PlaybackSession.NaturalDurationChanged += PlaybackSessionOnNaturalDurationChanged;
            _mediaPlayer.PlaybackSession.PositionChanged += PlaybackSessionOnPositionChanged;
            _mediaPlayer.PlaybackSession.PlaybackStateChanged += PlaybackSessionOnPlaybackStateChanged;
        }

        public event EventHandler<AudioPlayerState>? StateChanged;
        public event EventHandler<TimeSpan>? PositionChanged;
        public event EventHandler<TimeSpan>? DurationChanged;

        /// <summary>
        /// Falls back to None after Dispose. A playback state with no mapping throws from
        /// ToAudioPlayerState.
        /// </summary>
        public AudioPlayerState State => _mediaPlayer?.PlaybackSession.PlaybackState.ToAudioPlayerState() ??
                                         AudioPlayerState.None;

        public TimeSpan Duration => _mediaPlayer?.PlaybackSession.NaturalDuration ?? TimeSpan.Zero;

        public TimeSpan Position
        {
            get => _mediaPlayer?.PlaybackSession.Position ?? TimeSpan.Zero;
            set
            {
                if (_mediaPlayer != null)
                {
                    _mediaPlayer.PlaybackSession.Position = value;
                }
            }
        }

        public Task InitializeAsync(Func<Task<IMediaPlaybackSource>> sourceFactory)
        {
            // The returned task completes when loading ends. AudioPlayerFactory starts it without
            // awaiting it.
            return _lock.RunAsync(() => InitializeUnsafeAsync(sourceFactory));
        }

        private async Task InitializeUnsafeAsync(Func<Task<IMediaPlaybackSource>> sourceFactory)
        {
            try
            {
                // An existing source is kept, so sourceFactory is called only while Source is
                // still null and a second call does not reload.
                if (_mediaPlayer!.Source == null)
                {
                    _mediaPlayer.Source = await sourceFactory();
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, which leaves the player without a source while the
                // flag below still lets commands through.
                _logger.LogError(e, "Error initializing audio playback");
            }
            finally
            {
                _isInitialized = true;
            }
        }
        
        private Task<bool> IsInitializedAsync()
        {
            // Awaiting this waits for any running initialization to release the semaphore, then
            // reads the flag.
            return _lock.RunAsync(() => _isInitialized);
        }

        /// <summary>
        /// Because this is async void, callers cannot observe failures, so every exception is
        /// caught and logged here. When the flag reads false nothing plays, yet the success message
        /// is still logged.
        /// </summary>
        public async void Play()
        {
            try
            {
                _logger.LogInformation("Starting audio playback");
                if (await IsInitializedAsync()) _mediaPlayer?.Play();
                _logger.LogInformation("Successfully started audio playback");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error starting audio playback");
            }
        }

        public async void Pause()
        {
            try
            {
                _logger.LogInformation("Pausing audio playback");
                if (await IsInitializedAsync()) _mediaPlayer?.Pause();
                _logger.LogInformation("Successfully paused audio playback");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error pausing audio playback");
            }
        }

        public async void Stop()
        {
            try
            {
                _logger.LogInformation("Stopping audio playback");
                // Stop is a pause plus a seek to zero, so State reports Paused afterwards.
                if (await IsInitializedAsync() && _mediaPlayer != null)
                {
                    _mediaPlayer.Pause();
                    _mediaPlayer.PlaybackSession.Position = TimeSpan.Zero;
                }
                _logger.LogInformation("Successfully stopped audio playback");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error stopping audio playback");
            }
        }

        private void PlaybackSessionOnNaturalDurationChanged(MediaPlaybackSession sender, object args)
        {
            DurationChanged?.Invoke(this, Duration);
        }

        private void PlaybackSessionOnPlaybackStateChanged(MediaPlaybackSession sender, object args)
        {
            var playerState = State;
            // The evidence flag is updated before StateChanged is raised, so listeners see the
            // item already marked.
            _evidenceItem.SetIsPlaying(IsPlaying(playerState));
            StateChanged?.Invoke(this, playerState);
        }

        private void PlaybackSessionOnPositionChanged(MediaPlaybackSession sender, object args)
        {
            PositionChanged?.Invoke(this, Position);
        }

        private void InactivityDetectionServiceOnInactivityDetected(object? sender, EventArgs e)
        {
            // Inactivity only stops playback, so the same player can be started again afterwards.
            Stop();
        }

        private static bool IsPlaying(AudioPlayerState state)
        {
            // Opening and Buffering count as playing along with Playing, while None and Paused
            // report false.
            return state switch
            {
                AudioPlayerState.Buffering => true,
                AudioPlayerState.Opening => true,
                AudioPlayerState.Playing => true,
                _ => false,
            };
        }

        public void Dispose()
        {
            // This unsubscribe runs on every call, but the player block below runs only once
            // because the field is cleared.
            _inactivityDetectionService.InactivityDetected -= InactivityDetectionServiceOnInactivityDetected;
            if (_mediaPlayer != null)
            {
                // The field is cleared before any teardown, so property reads and commands see
                // null and return defaults instead of touching a disposed player.
                var mediaPlayer = _mediaPlayer;
                _mediaPlayer = null;
                mediaPlayer.PlaybackSession.NaturalDurationChanged -= PlaybackSessionOnNaturalDurationChanged;
                mediaPlayer.PlaybackSession.PositionChanged -= PlaybackSessionOnPositionChanged;
                mediaPlayer.PlaybackSession.PlaybackStateChanged -= PlaybackSessionOnPlaybackStateChanged;
                (mediaPlayer.Source as IDisposable)?.Dispose();
                mediaPlayer.Dispose();
                // The item is marked not playing here, since no state-change events arrive once
                // the handlers are removed.
                _evidenceItem.SetIsPlaying(false);
            }
        }
    }
}
