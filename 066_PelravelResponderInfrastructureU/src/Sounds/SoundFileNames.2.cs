namespace Pelravel.Responder.Infrastructure.Util.Sounds;

public static class SoundFileNames
{
    public const string IncidentDispatchNotification = "IncidentDispatchNotification.wav";
}
