/*
 * Declares the two kinds of note item and the contract they share: an owning note, self-removal
 * and JSON serialization.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Note.Items;

public enum NoteItemType
{
    Text,
    Media,
}

public interface INoteItem
{
    NoteItemType Type { get; }
    INote Parent { get; }
    void Remove();
    string ToDtoJson();
}
