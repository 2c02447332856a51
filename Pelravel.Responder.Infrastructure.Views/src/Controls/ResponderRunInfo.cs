/*
 * Describes a span by start Index and Length, and converts absolute text positions into positions
 * within that span, clamped to its bounds.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

public readonly struct ResponderRunInfo
{
    public ResponderRunInfo(int index, int length)
    {
        Index = index;
        Length = length;
    }

    public int Index { get; }
    public int Length { get; }
    public int EndIndex => Index + Length;
    public bool IsEmpty => Length == 0;
    
    public bool Intersects(ResponderRunInfo other) => Intersects(other.Index, other.Length);

    public bool Intersects(int startIndex, int textLength)
    {
        if (IsEmpty)
            return false;

        var endIndex = startIndex + textLength;

        // Spans overlap when either end of the other range falls inside [Index, EndIndex]
        // inclusive, so merely touching spans intersect, or when the other range covers this one
        // entirely. An empty span never intersects anything.
        if ((startIndex < Index || startIndex > EndIndex)
            && (endIndex < Index || endIndex > EndIndex))
            return startIndex <= Index && endIndex >= EndIndex;

        return true;
    }

    public int RelativeIndex(int absoluteIndex) => Math.Max(0, absoluteIndex - Index);
    
    public int RelativeLength(int absoluteIndex, int length)
    {
        if (absoluteIndex >= Index)
            return length;
        
        return Math.Max(0, length - (Index - absoluteIndex));
    }

    public int CoerceLength(int relativeIndex, int length) => Math.Min(Length - relativeIndex, length);
}
