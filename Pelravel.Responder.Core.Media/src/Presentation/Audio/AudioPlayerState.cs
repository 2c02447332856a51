/*
 * Playback states that an IAudioPlayer reports through StateChanged.
 */
namespace Pelravel.Responder.Core.Media.Presentation.Audio;

public enum AudioPlayerState
{
    None,
    Opening,
    Buffering,
    Playing,
    Paused
}
