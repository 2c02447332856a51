namespace Pelravel.Responder.Records.ViewModels.Notes.Media
{
    /// <summary>
    /// Valid Media dialog types
    /// </summary>
    public enum MediaDialogType
    {
        AudioRecorder = 0,
        VideoRecorder = 1,
        AudioPlayer = 2,
        VideoPlayer = 3
    }
}
