namespace Pelravel.Responder.Core.Media.Presentation.Audio;

public enum AudioPlayerState
{
    Stopped,
    Opening,
    Buffering,
    Playing,
    Paused
}
