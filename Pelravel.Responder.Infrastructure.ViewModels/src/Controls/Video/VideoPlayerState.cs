/*
 * Playback states a video player can be in: playing, paused or buffering.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;

public enum VideoPlayerState
{
    Playing,
    Paused,
    Buffering
}
