namespace Pelravel.Responder.Records.ViewModels.Messages
{
    /// <summary>
    /// Actions available to note item view models.
    /// </summary>
    public enum MediaPlaybackAction
    {
        Play = 0,
        Pause = 1,
        Stop = 2
    }
}
