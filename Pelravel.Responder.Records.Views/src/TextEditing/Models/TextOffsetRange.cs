/*
 * Holds a start and an end TextOffset that may span several items and may run backwards. MinOffset
 * and MaxOffset order the two ends with TextOffset's index-then-offset comparison, while Start,
 * End, equality and hashing keep the order as given.
 */
using System;

namespace Pelravel.Responder.Records.Views.TextEditing.Models
{
    /// <summary>
    /// Represents a range of <see cref="TextOffset"/> values. Those offsets could not be in the same line/column index.
    /// </summary>
    public readonly struct TextOffsetRange
    {
        /// <summary>
        /// Creates a range of <see cref="TextOffset"/> values.
        /// </summary>
        /// <param name="start">The start of the range.</param>
        /// <param name="end">The end of the range.</param>
        public TextOffsetRange(TextOffset start, TextOffset end)
        {
            // No ordering is enforced here; a range from (2, 3) back to (1, 7) keeps that
            // direction, with MinOffset (1, 7) and MaxOffset (2, 3).
            Start = start;
            End = end;
        }

        /// <summary>
        /// Gets the start of the text offset range.
        /// </summary>
        public TextOffset Start { get; }

        /// <summary>
        /// Gets the end of the control range.
        /// </summary>
        public TextOffset End { get; }

        /// <summary>
        /// Gets the minimum text offset.
        /// </summary>
        public TextOffset MinOffset => Start <= End ? Start : End;

        /// <summary>
        /// Gets the maximum text offset.
        /// </summary>
        public TextOffset MaxOffset => Start > End ? Start : End;

        /// <summary>
        /// Gets whether the text offset range has valid <see cref="TextOffset"/> values.
        /// </summary>
        public bool IsValid => Start.IsValid && End.IsValid;

        /// <summary>
        /// Gets whether the text offset range has a length.
        /// </summary>
        public bool HasLength => Start.Index != End.Index || Start.Offset != End.Offset;

        /// <summary>
        /// Gets an invalid range.
        /// </summary>
        public static TextOffsetRange Invalid => new TextOffsetRange(TextOffset.Invalid, TextOffset.Invalid);

        /// <summary>
        /// Gets zero range.
        /// </summary>
        public static TextOffsetRange Zero => new TextOffsetRange(TextOffset.Zero, TextOffset.Zero);


        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Only a boxed TextOffsetRange can match; null and other types give false.
            if (obj is TextOffsetRange range)
            {
                return Equals(range);
            }
            return false;
        }

        /// <inheritdoc/>
        public bool Equals(TextOffsetRange other)
        {
            // Direction counts: (0, 1) to (0, 4) is not equal to (0, 4) to (0, 1).
            return Start.Equals(other.Start) && End.Equals(other.End);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Combines the two offsets' hashes, each taken from its Offset only.
            return HashCode.Combine(Start, End);
        }

        public static bool operator ==(TextOffsetRange range1, TextOffsetRange range2)
        {
            return range1.Start == range2.Start && range1.End == range2.End;
        }

        public static bool operator !=(TextOffsetRange range1, TextOffsetRange range2)
        {
            // Unequal when either end differs, the exact inverse of ==.
            return range1.Start != range2.Start || range1.End != range2.End;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Formats as, e.g., "(0, 2) to (1, 4)".
            return $"({Start}) to ({End})";
        }
    }
}
