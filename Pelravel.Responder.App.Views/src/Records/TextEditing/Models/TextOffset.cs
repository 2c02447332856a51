/*
 * Gives a position in the note as an item index plus an offset inside that item, with ordering,
 * equality and stepping between items. Comparisons are lexicographic with the index first, so
 * every offset in item 1 follows every offset in item 0. TextOffsetRange and SelectionRange build
 * on this order.
 */
namespace Pelravel.Responder.App.Views.Records.TextEditing.Models;

public readonly struct TextOffset(int index, int offset)
{
    public int Index { get; } = index;

    public int Offset { get; } = offset;

    /// <summary>
    /// Both parts must be non-negative; Invalid is (-1, -1).
    /// </summary>
    public bool IsValid => this.Index >= 0 && this.Offset >= 0;
    public bool IsZero => this.Index == 0 && this.Offset == 0;

    public static TextOffset Invalid
    {
        get
        {
            return new TextOffset(-1, -1);
        }
    }

    public static TextOffset Zero
    {
        get
        {
            return new TextOffset(0, 0);
        }
    }

    /// <summary>
    /// Both ends are inclusive and are taken from Min and Max, so a backward range matches the same
    /// offsets as a forward one.
    /// </summary>
    public bool IntersectRange(TextOffsetRange range)
    {
        return this >= range.MinOffset && this <= range.MaxOffset;
    }

    /// <summary>
    /// Invalid offsets come back unchanged, and the inner offset is kept as it is when stepping to
    /// another item.
    /// </summary>
    public TextOffset IncrementIndex()
    {
        if (!IsValid)
            return this;

        return new TextOffset(this.Index + 1, this.Offset);
    }

    public TextOffset DecrementIndex()
    {
        if (!IsValid)
            return this;

        // Clamps at item 0, so (0, 5) stays (0, 5).
        return new TextOffset(Math.Max(0, this.Index - 1), this.Offset);
    }

    public override bool Equals(object? obj)
    {
        if (obj is TextOffset offset)
        {
            return Equals(offset);
        }
        return false;
    }

    public bool Equals(TextOffset other)
    {
        return this.Index == other.Index && this.Offset == other.Offset;
    }

    /// <summary>
    /// Hashes the inner offset alone; equal values share both parts, so they still share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return this.Offset;
    }

    /// <summary>
    /// For example, (1, 0) &gt; (0, 99) is true because the indexes differ, while (2, 3) &gt; (2,
    /// 1) falls through to the offsets.
    /// </summary>
    public static bool operator >(TextOffset offset1, TextOffset offset2)
    {
        if (offset1.Index != offset2.Index)
            return offset1.Index > offset2.Index;
        return offset1.Offset > offset2.Offset;
    }

    public static bool operator <(TextOffset offset1, TextOffset offset2)
    {
        if (offset1.Index != offset2.Index)
            return offset1.Index < offset2.Index;
        return offset1.Offset < offset2.Offset;
    }

    public static bool operator >=(TextOffset offset1, TextOffset offset2)
    {
        if (offset1.Index != offset2.Index)
            return offset1.Index >= offset2.Index;
        return offset1.Offset >= offset2.Offset;
    }

    public static bool operator <=(TextOffset offset1, TextOffset offset2)
    {
        if (offset1.Index != offset2.Index)
            return offset1.Index <= offset2.Index;
        return offset1.Offset <= offset2.Offset;
    }

    public static bool operator ==(TextOffset offset1, TextOffset offset2)
    {
        return offset1.Index == offset2.Index && offset1.Offset == offset2.Offset;
    }

    public static bool operator !=(TextOffset offset1, TextOffset offset2)
    {
        return offset1.Index != offset2.Index || offset1.Offset != offset2.Offset;
    }

    public override string ToString()
    {
        return $"{this.Index}, {this.Offset}";
    }
}
