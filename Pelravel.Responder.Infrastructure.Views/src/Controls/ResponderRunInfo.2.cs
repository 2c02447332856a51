/*
 * Describes a span of text as a start index and a length, and answers whether another span
 * overlaps it and how absolute positions and lengths map into it.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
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

        public bool Intersects(ResponderRunInfo other)
        {
            return Intersects(other.Index, other.Length);
        }

        public bool Intersects(int startIndex, int textLength)
        {
            if (IsEmpty)
            {
                return false;
            }

            var endIndex = startIndex + textLength;

            // Bounds are inclusive, so spans that only touch count as overlapping: a run at (5,3)
            // ends at 8 and intersects (8,2). The third clause catches a span that fully covers
            // this run.
            if ((startIndex >= Index && startIndex <= EndIndex) || (endIndex >= Index && endIndex <= EndIndex) || (startIndex <= Index && endIndex >= EndIndex))
            {
                return true;
            }

            return false;
        }

        public int RelativeIndex(int absoluteIndex)
        {
            // A position before the run clamps to its start: with Index 5, absolute 3 gives 0 and
            // absolute 7 gives 2.
            return Math.Max(0, absoluteIndex - Index);
        }

        public int RelativeLength(int absoluteIndex, int length)
        {
            if (absoluteIndex >= Index)
            {
                return length;
            }

            // Drops the part that lies before the run: Index 5, absolute 3 and length 4 give 4 - 2
            // = 2, and a span ending before the run gives 0.
            return Math.Max(0, length - (Index - absoluteIndex));
        }

        public int CoerceLength(int relativeIndex, int length)
        {
            // Caps the length to what remains after relativeIndex: Length 6, relativeIndex 4 and
            // length 5 give 2. The result is not clamped at zero.
            return Math.Min((Length - relativeIndex), length);
        }
    }
}
