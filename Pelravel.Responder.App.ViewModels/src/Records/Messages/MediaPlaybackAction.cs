/*
 * Playback commands carried by records media messages.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Messages;

public enum MediaPlaybackAction
{
    Play,
    Pause,
    Stop,
}
