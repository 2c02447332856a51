/*
 * Note item view model that gives its model and type, deletion, and ToDtoJson, which returns the
 * item as a JSON string.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public interface INoteItemViewModel : IDestructible
{
    INoteItem Item { get; }
    NoteItemType Type { get; }

    /// <summary>
    /// Deletes the NoteItem, cleans up any media associated with it.
    /// </summary>
    void Delete();

    string ToDtoJson();
}
