/*
 * Holds a range between two TextOffsets whose Start and End keep the order they were given in;
 * MinOffset and MaxOffset give the sorted ends. Equality is order-sensitive, so a range and its
 * reverse are not equal even though they cover the same text.
 */
namespace Pelravel.Responder.App.Views.Records.TextEditing.Models;

public readonly struct TextOffsetRange(TextOffset start, TextOffset end)
{
    public TextOffset Start { get; } = start;

    public TextOffset End { get; } = end;

    /// <summary>
    /// For (1, 3) to (0, 7) this returns (0, 7), and MaxOffset returns (1, 3).
    /// </summary>
    public TextOffset MinOffset
    {
        get
        {
            if (this.Start <= this.End)
                return this.Start;
            return this.End;
        }
    }

    public TextOffset MaxOffset
    {
        get
        {
            if (this.Start > this.End)
                return this.Start;
            return this.End;
        }
    }

    public bool IsValid => this.Start.IsValid && this.End.IsValid;

    /// <summary>
    /// Ends in different items always count as having length, even (0, 5) to (1, 0); within one
    /// item only differing offsets do.
    /// </summary>
    public bool HasLength
    {
        get
        {
            if (this.Start.Index == this.End.Index)
            {
                return this.Start.Offset != this.End.Offset;
            }
            else
            {
                return true;
            }
        }
    }

    public static TextOffsetRange Invalid
    {
        get
        {
            return new TextOffsetRange(TextOffset.Invalid, TextOffset.Invalid);
        }
    }

    public static TextOffsetRange Zero
    {
        get
        {
            return new TextOffsetRange(TextOffset.Zero, TextOffset.Zero);
        }
    }

    public override bool Equals(object? obj)
    {
        if (obj is TextOffsetRange range)
        {
            return Equals(range);
        }
        return false;
    }

    public bool Equals(TextOffsetRange other)
    {
        if (this.Start.Equals(other.Start))
        {
            return this.End.Equals(other.End);
        }
        return false;
    }

    /// <summary>
    /// Combines both ends, which agrees with Equals, since that also compares Start with Start and
    /// End with End.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(this.Start, this.End);
    }

    public static bool operator ==(TextOffsetRange range1, TextOffsetRange range2)
    {
        return range1.Start == range2.Start && range1.End == range2.End;
    }

    public static bool operator !=(TextOffsetRange range1, TextOffsetRange range2)
    {
        return range1.Start != range2.Start || range1.End != range2.End;
    }

    public override string ToString()
    {
        return $"({this.Start}) to ({this.End})";
    }
}
