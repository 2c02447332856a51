/*
 * Marks what the text editor can insert at a position as a note item: a copied text or media
 * item (DataItem, MediaDataItem) or a new evidence item (EvidenceDataItem).
 */
namespace Pelravel.Responder.App.Views.Records.TextEditing.Data;

public interface IMediaDataItem
{
}
