/*
 * Names the WAV files for incident dispatch alerts and new comment alerts.
 */
namespace Pelravel.Responder.Infrastructure.Util.Sounds;

public static class SoundFileNames
{
    public const string IncidentDispatchNotification = "IncidentDispatchNotification.wav";
    public const string NewComment = "NewComment.wav";
}
