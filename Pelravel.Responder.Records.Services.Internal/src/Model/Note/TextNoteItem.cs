/*
 * A note item holding plain text. It can be built from a string or from the gateway's generated
 * TextNoteItem DTO, and turned back into one. The text is read under the item's Lock and changed
 * through the base Edit method. Searching within it ignores letter case.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using System;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class TextNoteItem : BaseNoteItem, ITextNoteItem
    {
        private string _text;

        public TextNoteItem(INoteInternal parent, string text)
            : base(parent)
        {
            _text = text;
        }

        /// <summary>
        /// The generated DTO type shares this class's name, so it is fully qualified.
        /// </summary>
        public TextNoteItem(INoteInternal parent, Pelravel.Responder.Core.GatewayClients.Generated.Notes.TextNoteItem dto)
            : this(parent, dto.Text)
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
            // Setting goes through Edit, not a direct assignment, so the base item can handle the
            // change.
            set => Edit(() => _text = value);
        }

        public override NoteItemType Type => NoteItemType.Text;

        public override NoteItem ToDto()
        {
            return new Pelravel.Responder.Core.GatewayClients.Generated.Notes.TextNoteItem
            {
                Text = Text,
            };
        }

        public bool ContainsText(string searchText)
        {
            // Matching ignores case, so searching "fire" matches text containing "FIRE".
            return TextHelper.TextContainsKeyword(Text, searchText, StringComparison.OrdinalIgnoreCase);
        }
    }
}
