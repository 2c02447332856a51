/*
 * A note item whose Text can be read and replaced.
 */
namespace Pelravel.Responder.Records.Services.Model.Note.Items;

public interface ITextNoteItem : INoteItem
{
    string Text { get; set; }
}
