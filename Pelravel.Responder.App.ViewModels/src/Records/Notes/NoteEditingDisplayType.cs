/*
 * Whether a note being edited shows as text or as a gallery.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public enum NoteEditingDisplayType
{
    Text,
    Gallery,
}
