/*
 * Values run from 0 to 3, and None is the default for an empty gallery. TextAndMedia equals
 * TextOnly | MediaOnly numerically, but the type has no Flags attribute, so compare values
 * directly.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;

/// <summary>
/// This is much like <see cref="Pelravel.Responder.App.ViewModels.Records.Notes.NoteEditingDisplayType"/> and is used to indicate the content of the Note.
/// It should be noted that unlike NoteEditingDisplayType, this indicates what exists in the Gallery and not what the user is currently able to see.
/// The NoteWorkspaceViewModel supports the dynamic swapping of views so more than one of these display types will "exist" at a given time (but not display to the user).
/// </summary>
public enum NoteWorkspaceDisplayType
{
    None,
    TextOnly,
    MediaOnly,
    TextAndMedia,
}
