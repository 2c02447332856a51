/*
 * Hosts a WPF MediaElement that is built in code, placed in the template's
 * PART_MediaElementContainer border, and rebuilt whenever the source changes. PlaybackInfo is the
 * state shared between the element and the base player: it carries the position into each new
 * element and receives the duration once media opens. Media events drive the busy, error and
 * player-state properties, and a failed load is retried by the next Play. The template must be
 * applied before SetupMediaElement can create anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Video
{
	public class VideoPlayer : BaseVideoPlayer
	{
		// ReSharper disable once NullableWarningSuppressionIsUsed
		private MediaElement _mediaElement = null!;

		static VideoPlayer() =>
			DefaultStyleKeyProperty.OverrideMetadata(typeof(VideoPlayer),
				new FrameworkPropertyMetadata(typeof(VideoPlayer)));

		protected override void OnSourceChanged() => SetupMediaElement();

		/// <summary>
		/// Unhooks every handler so a replaced element can no longer raise events into this
		/// control, then closes its media.
		/// </summary>
		private void CleanupMediaElement()
		{
			if (_mediaElement == null)
			{
				return;
			}

			_mediaElement.MediaOpened -= MediaElementOnMediaOpened;
			_mediaElement.MediaEnded -= MediaElementOnMediaEnded;
			_mediaElement.BufferingStarted -= MediaElementOnBufferingStarted;
			_mediaElement.BufferingEnded -= MediaElementOnBufferingEnded;
			_mediaElement.MediaFailed -= MediaElementOnMediaFailed;
			// ReSharper disable once DisposableFieldCanBeDisposed
			_mediaElement.Close();
		}

		private void SetupMediaElement()
		{
			// Before the template is applied there is no container to host the element, so a
			// source change does nothing yet.
			if (Template == null)
			{
				return;
			}

			// Marks the player as loading while keeping the current buffering flag; MediaOpened or
			// MediaFailed clears it.
			UpdateIsBusy(true, IsBuffering);

			CleanupMediaElement();

			// Manual loading means the element plays only through the Play and Pause calls here,
			// and seeding Position lets a rebuilt element resume at the stored spot.
			_mediaElement = new MediaElement
			{
				ScrubbingEnabled = true,
				LoadedBehavior = MediaState.Manual,
				UnloadedBehavior = MediaState.Stop,
				Source = Source.Uri,
				Position = PlaybackInfo.Position,
				IsMuted = IsMuted
			};

			_mediaElement.MediaOpened += MediaElementOnMediaOpened;
			_mediaElement.MediaEnded += MediaElementOnMediaEnded;
			_mediaElement.BufferingStarted += MediaElementOnBufferingStarted;
			_mediaElement.BufferingEnded += MediaElementOnBufferingEnded;
			_mediaElement.MediaFailed += MediaElementOnMediaFailed;

			var container = Template.FindName("PART_MediaElementContainer", this) as Border;

			if (container != null)
			{
				container.Child = _mediaElement;
			}

			// The new element starts paused; playback resumes from MediaOpened only if the state
			// is already Playing.
			_mediaElement.Pause();
		}

		private void MediaElementOnBufferingStarted(object sender, RoutedEventArgs e) => UpdateIsBusy(IsLoading, true);

		private void MediaElementOnBufferingEnded(object sender, RoutedEventArgs e) => UpdateIsBusy(IsLoading, false);

		private void MediaElementOnMediaOpened(object sender, RoutedEventArgs e)
		{
			UpdateIsBusy(false, false);

			HasError = false;

			// Only media with a known duration updates PlaybackInfo and resumes; otherwise the
			// stored position and duration stay unchanged.
			if (_mediaElement.NaturalDuration.HasTimeSpan)
			{
				var position = PlaybackInfo.Position;

				_mediaElement.Position = position;

				PlaybackInfo = new MediaPlaybackInfo(_mediaElement.NaturalDuration.TimeSpan, position);

				// This is how Play after an error continues, since that path sets Playing before
				// rebuilding the element.
				if (PlayerState == VideoPlayerState.Playing)
				{
					Play();
				}
			}
		}

		private void MediaElementOnMediaEnded(object sender, RoutedEventArgs e) => Pause();

		/// <summary>
		/// Leaves the player paused with HasError set, so the next Play rebuilds the element
		/// instead of playing it.
		/// </summary>
		private void MediaElementOnMediaFailed(object sender, ExceptionRoutedEventArgs e)
		{
			UpdateIsBusy(false, false);
			StopScrubTimer();
			UpdatePlayerState(VideoPlayerState.Paused);
			HasError = true;
		}

		protected override void OnPositionChanged()
		{
			// The flag stops a position write from re-entering this method while it is in
			// progress.
			if (_mediaElement != null && !IsPositionUpdating)
			{
				IsPositionUpdating = true;

				_mediaElement.Position = PlaybackInfo.Position;

				IsPositionUpdating = false;
			}
		}

		protected override TimeSpan GetPlaybackPosition() => _mediaElement?.Position ?? TimeSpan.Zero;

		protected override void MovePosition(double amountMilliseconds)
		{
			if (_mediaElement == null)
			{
				return;
			}

			if (_mediaElement.NaturalDuration.HasTimeSpan)
			{
				var shouldResume = PlayerState != VideoPlayerState.Paused;

				// Clamped to the media length, e.g. at 5,000 ms a step of -10,000 gives 0, and
				// with a 12,000 ms duration a step of +10,000 gives 12,000.
				var requestedPosition = _mediaElement.Position.TotalMilliseconds + amountMilliseconds;
				requestedPosition = Math.Max(0, Math.Min(requestedPosition,
					_mediaElement.NaturalDuration.TimeSpan.TotalMilliseconds));

				var timeSpan = TimeSpan.FromMilliseconds(requestedPosition);

				PlaybackInfo = PlaybackInfo.UpdatePosition(timeSpan);

				if (shouldResume)
				{
					// A seek clamped exactly to the end does not resume playback.
					if (!Equals(timeSpan, _mediaElement.NaturalDuration.TimeSpan))
					{
						Play();
					}
				}
			}
		}

		public override void UnMute()
		{
			if (_mediaElement == null)
			{
				return;
			}

			_mediaElement.IsMuted = false;
			IsMuted = false;
		}

		public override void Mute()
		{
			if (_mediaElement == null)
			{
				return;
			}

			_mediaElement.IsMuted = true;
			IsMuted = true;
		}

		public override void Play()
		{
			if (_mediaElement == null)
			{
				return;
			}

			if (PlaybackInfo.IsAtEnd)
			{
				PlaybackInfo = PlaybackInfo.ResetPosition();
			}

			var requestedPosition = PlaybackInfo.Position;

			// With an error, the element is rebuilt rather than played; the Playing state makes
			// MediaOpened call Play again.
			if (HasError)
			{
				UpdatePlayerState(VideoPlayerState.Playing);
				SetupMediaElement();

				return;
			}

			// Start scrubbing and set player state as playing.
			StartScrubTimer();

			UpdatePlayerState(VideoPlayerState.Playing);

			_mediaElement.Play();
			_mediaElement.Position = requestedPosition;
		}

		public override void Pause()
		{
			StopScrubTimer();

			UpdatePlayerState(VideoPlayerState.Paused);

			if (_mediaElement != null)
			{
				_mediaElement.Pause();

				// After a failure the element's position is not used, so the stored position is
				// kept.
				if (!HasError)
				{
					PlaybackInfo = PlaybackInfo.UpdatePosition(_mediaElement.Position);
				}
			}
		}
	}
}
