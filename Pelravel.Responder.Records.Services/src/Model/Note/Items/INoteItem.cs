/*
 * A text or media entry of a note, which can serialize itself to DTO JSON.
 */
namespace Pelravel.Responder.Records.Services.Model.Note.Items;

public interface INoteItem
{
    NoteItemType Type { get; }
    INote Parent { get; }

    void Remove();

    string ToDtoJson();
}

public enum NoteItemType
{
    Text,
    Media
}
