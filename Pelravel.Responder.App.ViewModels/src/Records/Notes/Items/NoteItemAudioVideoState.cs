/*
 * Activity of an audio or video note item; None is the idle default.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public enum NoteItemAudioVideoState
{
    None,
    Downloading,
    Recording,
    Playing,
}
