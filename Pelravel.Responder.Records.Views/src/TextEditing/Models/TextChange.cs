/*
 * Records a text edit on a single item, carrying the edited characters as a text-typed DataItem
 * and letting consecutive inserts or removes merge into one change.
 */
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.Views.TextEditing.Data;

namespace Pelravel.Responder.Records.Views.TextEditing.Models
{
    /// <summary>
    /// Represents a change to text.
    /// </summary>
    public class TextChange : BaseTextChange
    {
        /// <summary>
        /// Creates a new instance of <see cref="TextChange"/>.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="changeType"></param>
        /// <param name="text"></param>
        /// <param name="range"></param>
        public TextChange(int index, TextChangeType changeType, string text, TextRange range) : base(
            index,
            new DataItem()
            {
                Data = text,
                Type = NoteItemType.Text
            },
            range,
            changeType)
        {
            Range = range;
        }

        /// <summary>
        /// Appends or combines an insert change command.
        /// </summary>
        /// <param name="other"></param>
        public void AppendInsert(TextChange other)
        {
            // Each call widens the range by one at its far end and appends the other text, e.g.
            // (4) to (5) holding "a" plus "b" becomes (4) to (6) holding "ab".
            Range = new TextRange(Range.MinOffset, Range.MaxOffset + 1);
            DataItem.Data += other.DataItem.Data;
        }

        /// <summary>
        /// Appends or combines a remove change command.
        /// </summary>
        /// <param name="other"></param>
        public void AppendRemove(TextChange other)
        {
            // Mirror of AppendInsert for removes running backwards: the near end drops by one and
            // the other text goes in front, e.g. (5) to (6) "c" plus "b" becomes (4) to (6) "bc".
            Range = new TextRange(Range.MinOffset - 1, Range.MaxOffset);
            DataItem.Data = other.DataItem.Data + DataItem.Data;
        }
    }
}
