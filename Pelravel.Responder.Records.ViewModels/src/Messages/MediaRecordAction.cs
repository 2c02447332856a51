namespace Pelravel.Responder.Records.ViewModels.Messages
{
    /// <summary>
    /// Actions available to note item view models.
    /// </summary>
    public enum MediaRecordAction
    {
        Stop = 0,
        Start = 1
    }
}
