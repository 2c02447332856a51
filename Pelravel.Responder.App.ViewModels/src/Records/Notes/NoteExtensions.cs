/*
 * Chooses between a note variant and a media-collection variant of a value by the note's own
 * type, as the feature service's ChooseNote does by the enabled type. Any type other than
 * MediaCollection gives the note variant.
 */
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public static class NoteExtensions
{
    public static T ChooseNote<T>(this INote note, T noteValue, T collection) =>
        note.NoteType == NoteType.MediaCollection ? collection : noteValue;
}
