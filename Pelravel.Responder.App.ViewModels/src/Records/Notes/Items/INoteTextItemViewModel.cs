/*
 * Extends a note item with settable text, so editors change the words in place.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

/// <summary>
/// Interface for text NoteItems, allows parent NoteItem to access
/// text specific NoteItem properties.
/// </summary>
public interface INoteTextItemViewModel : INoteItemViewModel, IDestructible
{
    string Text { get; set; }
}
