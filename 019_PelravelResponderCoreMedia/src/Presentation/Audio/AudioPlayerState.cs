/*
 * Playback states that an IAudioPlayer reports through StateChanged.
 */
namespace Pelravel.Responder.Core.Media.Presentation.Audio;

public enum AudioPlayerState
{
    Stopped,
    Opening,
    Buffering,
    Playing,
    Paused
}
