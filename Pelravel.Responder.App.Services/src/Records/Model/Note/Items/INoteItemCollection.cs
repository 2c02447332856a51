/*
 * Gives a read-only view of a note's items, with counts for each kind and one parameterless
 * Updated event.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Note.Items;

public interface INoteItemCollection
{
    event EventHandler? Updated;
    IReadOnlyCollection<INoteItem> Values { get; }

    int MediaCount { get; }
    int TextCount { get; }
}
