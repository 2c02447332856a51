/*
 * Immutable pair of a media duration and a playback position, with value equality over both
 * fields; the helpers return updated copies instead of changing the value.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Media
{
    public readonly struct MediaPlaybackInfo
    {
        public MediaPlaybackInfo(TimeSpan duration, TimeSpan position)
        {
            Duration = duration;
            Position = position;
        }

        public TimeSpan Duration { get; }

        public TimeSpan Position { get; }

        public static MediaPlaybackInfo Default => new MediaPlaybackInfo(TimeSpan.Zero, TimeSpan.Zero);

        /// <summary>
        /// This two-argument Equals is the static object.Equals, which compares the boxed TimeSpans
        /// by value.
        /// </summary>
        public bool IsAtStart => Equals(TimeSpan.Zero, Position);
        /// <summary>
        /// Exact tick equality: a position one tick short of the duration is not at the end, and
        /// Default, with both values zero, is at start and at end at once.
        /// </summary>
        public bool IsAtEnd => Equals(Duration, Position);

        public MediaPlaybackInfo ResetPosition()
        {
            return UpdatePosition(TimeSpan.Zero);
        }

        public MediaPlaybackInfo UpdatePosition(TimeSpan position)
        {
            // Returns the same value when the position is unchanged; otherwise returns a copy with
            // the old duration and the new position.
            return !Equals(position, Position) ? new MediaPlaybackInfo(Duration, position) : this;
        }

        public override bool Equals(object obj)
        {
            return obj is MediaPlaybackInfo other && Equals(other);
        }

        public bool Equals(MediaPlaybackInfo other)
        {
            return Duration.Equals(other.Duration) && Position.Equals(other.Position);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Duration, Position);
        }
    }
}
