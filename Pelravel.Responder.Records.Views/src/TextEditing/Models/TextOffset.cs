/*
 * Defines an editor position as an item index plus a character offset within that item. Ordering
 * compares the item index first and the offset only when the indices match, so (1, 0) sorts after
 * (0, 5). These comparison operators underpin TextOffsetRange's MinOffset and MaxOffset and the
 * inclusive IntersectRange check. A negative component marks an invalid offset, and the
 * index-stepping helpers return such values unchanged and keep Offset as it is.
 */
using System;

namespace Pelravel.Responder.Records.Views.TextEditing.Models
{
    /// <summary>
    /// Represents a text offset location in the overall text. This value represents
    /// a specific character based on the line index and offset within that line. If the text
    /// coordinate is valid, the line will exist and the offset will exist relative to the beginning of the
    /// line.
    ///
    /// <para>Text offsets are modeled after the <see cref="System.Windows.Documents.TextPointer"/>
    /// class and can be equated to the same concept. The index of the text offset represents
    /// the index of a specific item (that contains text) and the offset represents the relative offset
    /// from the start of the line to the end of the line. A text offset of 1,0 represents the item index = 1 and
    /// relative offset of 0, whereas 0,1 represents the item index =0 and relative offset =1. This allows for
    /// a specific item index to always start with a relative offset of 0.
    /// </para>
    /// </summary>
    public readonly struct TextOffset
    {
        /// <summary>
        /// Creates a new instance of <see cref="TextOffset"/>.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="offset"></param>
        public TextOffset(int index, int offset)
        {
            Index = index;
            Offset = offset;
        }

        /// <summary>
        /// Gets the item index relative to the overall visual.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the offset relative to the start index.
        /// </summary>
        public int Offset { get; }

        /// <summary>
        /// Gets whether the offset is valid. A valid offset can be 0,0 or greater depending on the
        /// number of items or text in them.
        /// </summary>
        public bool IsValid => Index >= 0 && Offset >= 0;

        /// <summary>
        /// Gets whether the text offset is zero.
        /// </summary>
        public bool IsZero => Index == 0 && Offset == 0;

        /// <summary>
        /// Gets an invalid text offset.
        /// </summary>
        public static TextOffset Invalid => new TextOffset(-1, -1);

        /// <summary>
        /// Gets the zero value.
        /// </summary>
        public static TextOffset Zero => new TextOffset(0, 0);



        /// <summary>
        /// Inclusive at both ends and independent of the range's direction; e.g. for (0, 3) to (2,
        /// 1), both (0, 3) and (2, 1) count as inside while (2, 2) does not.
        /// </summary>
        public bool IntersectRange(TextOffsetRange range)
        {
            return this >= range.MinOffset && this <= range.MaxOffset;
        }

        /// <summary>
        /// Increments the item index of this offset.
        /// </summary>
        /// <returns>A new <see cref="TextOffset"/>.</returns>
        public TextOffset IncrementIndex()
        {
            //invalid offsets cannot increment
            if (!IsValid)
            {
                // Returning the value unchanged keeps an invalid offset exactly as it was instead
                // of producing a half-adjusted one like (0, -1).
                return this;
            }

            // Offset is carried over unchanged, so (0, 7) becomes (1, 7) whatever the length of
            // item 1.
            return new TextOffset(Index + 1, Offset);
        }

        /// <summary>
        /// Decrements the item index of this offsets.
        /// Cannot go below 0.
        /// </summary>
        /// <returns>A new <see cref="TextOffset"/>.</returns>
        public TextOffset DecrementIndex()
        {
            if (!IsValid)
            {
                return this;
            }

            // Clamped at zero, so (0, 4) stays (0, 4) while (3, 4) becomes (2, 4).
            return new TextOffset(Math.Max(0, Index -1), Offset);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is TextOffset offset)
            {
                // Boxed TextOffset values compare field by field; any other type, including null,
                // is unequal.
                return Equals(offset);
            }
            return false;
        }

        /// <inheritdoc/>
        public bool Equals(TextOffset other)
        {
            return Index == other.Index && Offset == other.Offset;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes on Offset alone, which still gives equal values equal hashes as Equals
            // requires.
            return Offset;
        }

        /// <summary>
        /// Index decides first and Offset breaks ties, e.g. (2, 0) &gt; (1, 9) and (1, 5) &gt; (1,
        /// 3).
        /// </summary>
        public static bool operator >(TextOffset offset1, TextOffset offset2)
        {
            if (offset1.Index != offset2.Index)
            {
                return offset1.Index > offset2.Index;
            }

            return offset1.Offset > offset2.Offset;
        }

        public static bool operator <(TextOffset offset1, TextOffset offset2)
        {
            if (offset1.Index != offset2.Index)
            {
                return offset1.Index < offset2.Index;
            }

            return offset1.Offset < offset2.Offset;
        }

        /// <summary>
        /// Same index-then-offset order as the strict operators, with equal values returning true.
        /// </summary>
        public static bool operator >=(TextOffset offset1, TextOffset offset2)
        {
            if (offset1.Index != offset2.Index)
            {
                return offset1.Index >= offset2.Index;
            }

            return offset1.Offset >= offset2.Offset;
        }

        public static bool operator <=(TextOffset offset1, TextOffset offset2)
        {
            if (offset1.Index != offset2.Index)
            {
                return offset1.Index <= offset2.Index;
            }

            return offset1.Offset <= offset2.Offset;
        }

        public static bool operator ==(TextOffset offset1, TextOffset offset2)
        {
            return offset1.Index == offset2.Index && offset1.Offset == offset2.Offset;
        }

        public static bool operator !=(TextOffset offset1, TextOffset offset2)
        {
            // Logical negation of == written out: either field differing makes the offsets
            // unequal.
            return offset1.Index != offset2.Index || !(offset1.Offset == offset2.Offset);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Formats as "index, offset", e.g. "1, 0".
            return $"{Index}, {Offset}";
        }
    }
}
