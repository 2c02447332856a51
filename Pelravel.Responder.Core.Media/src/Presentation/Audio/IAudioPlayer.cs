/*
 * Plays an audio evidence item created by IAudioPlayerFactory. State, Position and Duration each
 * have a change event carrying the new value, and setting Position moves playback.
 */
using Pelravel.Responder.Core.Media.Evidence;
using System;

namespace Pelravel.Responder.Core.Media.Presentation.Audio;

public interface IAudioPlayer : IDisposable
{
    event EventHandler<AudioPlayerState>? StateChanged;
    event EventHandler<TimeSpan>? PositionChanged;
    event EventHandler<TimeSpan>? DurationChanged;

    AudioPlayerState State { get; }
    TimeSpan Duration { get; }
    TimeSpan Position { get; set; }

    void Play();
    void Pause();
    void Stop();
}

public interface IAudioPlayerFactory
{
    IAudioPlayer CreatePlayer(IEvidenceItem evidenceItem);
}
