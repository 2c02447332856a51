/*
 * Defines a note item whose text can be set in place.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Note.Items;

public interface ITextNoteItem : INoteItem
{
    string Text { get; set; }
}
