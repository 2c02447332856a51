/*
 * A plain-text note item that converts to and from the gateway text item and supports keyword
 * search over its text.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Util.Text;

using GatewayNoteItem = Pelravel.Responder.Core.GatewayClients.Generated.Notes.NoteItem;
using GatewayTextNoteItem = Pelravel.Responder.Core.GatewayClients.Generated.Notes.TextNoteItem;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class TextNoteItem : BaseNoteItem, ITextNoteItem
{
    private string _text;

    public TextNoteItem(INoteInternal parent, string text) : base(parent)
    {
        _text = text;
    }
    
    public TextNoteItem(INoteInternal parent, GatewayTextNoteItem dto) : this(parent, dto.Text)
    {
    }

    public string Text
    {
        get
        {
            lock (Lock)
            {
                return _text;
            }
        }
        // Writes go through the Edit helper rather than setting the field directly, while reads
        // take the item's lock.
        set => this.Edit(() => _text = value);
    }

    public override NoteItemType Type => NoteItemType.Text;

    public override GatewayNoteItem ToDto()
    {
        return new GatewayTextNoteItem()
        {
            Text = this.Text,
        };
    }

    public bool ContainsText(string searchText)
    {
        // The comparison ignores case using ordinal rules; TextHelper decides how a keyword
        // matches.
        return TextHelper.TextContainsKeyword(Text, searchText, StringComparison.OrdinalIgnoreCase);
    }
}
