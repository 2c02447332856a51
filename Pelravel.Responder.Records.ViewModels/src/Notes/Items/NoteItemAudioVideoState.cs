/*
 * Enum of four audio or video item states; None is zero, so it is the default value.
 */
namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    public enum NoteItemAudioVideoState
    {
        None = 0,
        Downloading = 1,
        Recording = 2,
        Playing = 3
    }
}
