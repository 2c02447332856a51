/*
 * Tracks a text edit as a DataItem holding the text, and lets consecutive edits be merged into a
 * single change.
 */
using Pelravel.Responder.App.Views.Records.TextEditing.Data;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Models;
public class TextChange : BaseTextChange
{

    public TextChange(int index, TextChangeType changeType, string text, TextRange range) :
        base(index, new DataItem { Data = text }, range, changeType)
    {
        Range = range;
    }

    /// <summary>
    /// Grows the range by one on the max side and appends the other text: (3, 4) holding a, merged
    /// with b, becomes (3, 5) holding ab.
    /// </summary>
    public void AppendInsert(TextChange other)
    {
        this.Range = new TextRange(this.Range.MinOffset, this.Range.MaxOffset + 1);
        this.DataItem.Data += other.DataItem.Data;
    }

    /// <summary>
    /// Grows the range by one on the min side and prepends the other text: (5, 6) holding c, merged
    /// with b, becomes (4, 6) holding bc.
    /// </summary>
    public void AppendRemove(TextChange other)
    {
        this.Range = new TextRange(this.Range.MinOffset - 1, this.Range.MaxOffset);
        this.DataItem.Data = other.DataItem.Data + this.DataItem.Data;
    }
}
