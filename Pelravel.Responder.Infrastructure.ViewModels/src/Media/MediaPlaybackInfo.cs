/*
 * An immutable pair of media duration and playback position. Changing the position returns a new
 * value instead of altering this one, and equality compares both parts.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Media;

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
    /// Position is never checked against Duration. So Default, with both at zero, counts as at
    /// start and at end at the same time. IsAtEnd needs an exact match.
    /// </summary>
    public bool IsAtStart => TimeSpan.Zero.Equals(Position);
    public bool IsAtEnd => Duration.Equals(Position);
    
    public MediaPlaybackInfo ResetPosition()
    {
        return UpdatePosition(TimeSpan.Zero);
    }

    /// <summary>
    /// If the position is unchanged, the same value comes back. The position is not clamped to
    /// Duration.
    /// </summary>
    public MediaPlaybackInfo UpdatePosition(TimeSpan position)
    {
        if (!position.Equals(Position))
        {
            return new MediaPlaybackInfo(Duration, position);
        }

        return this;
    }

    #region Equality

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

    #endregion
}
