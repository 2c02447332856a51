/*
 * Pairs an offset range with an anchor, the point a selection is extended from. Start and End may
 * run in either direction, and the Min, Max and length queries come from the wrapped
 * TextOffsetRange.
 */
namespace Pelravel.Responder.App.Views.Records.TextEditing.Models;

public readonly struct SelectionRange(TextOffsetRange range, TextOffset anchor)
{
    public SelectionRange(TextOffset start, TextOffset end) : this(new TextOffsetRange(start, end)) { }

    /// <summary>
    /// Without an explicit anchor the selection is anchored at its start.
    /// </summary>
    public SelectionRange(TextOffsetRange range) : this(range, range.Start) { }

    public TextOffsetRange Range { get; } = range;

    public TextOffset Anchor { get; } = anchor;

    public bool IsValid => this.Range.IsValid;

    public TextOffset MinOffset => this.Range.MinOffset;

    public TextOffset MaxOffset => this.Range.MaxOffset;

    public TextOffset Start => this.Range.Start;

    public TextOffset End => this.Range.End;

    public bool HasLength => this.Range.HasLength;


    /// <summary>
    /// Keeps Start and Anchor and moves only End. For a selection starting at (0, 2), UpdateEnd((1,
    /// 4)) gives (0, 2) to (1, 4) with the anchor still at (0, 2), while UpdateEndAndAnchor moves
    /// the anchor to (1, 4) as well.
    /// </summary>
    public SelectionRange UpdateEnd(TextOffset end)
    {
        return new SelectionRange(new TextOffsetRange(this.Start, end), this.Anchor);
    }

    public SelectionRange UpdateEndAndAnchor(TextOffset end)
    {
        return new SelectionRange(new TextOffsetRange(this.Start, end), end);
    }

    public static SelectionRange Invalid
    {
        get
        {
            return new SelectionRange(new TextOffsetRange(TextOffset.Invalid, TextOffset.Invalid));
        }
    }

    public static SelectionRange Zero
    {
        get
        {
            return new SelectionRange(new TextOffsetRange(TextOffset.Zero, TextOffset.Zero));
        }
    }
}
