/*
 * Pairs a TextOffsetRange with an anchor offset to describe an editor selection. Start and End
 * stay in the order given, so a selection dragged backwards keeps its direction, while MinOffset
 * and MaxOffset give the ordered bounds. Every member except Anchor forwards to the wrapped range,
 * and the two Update methods return new values because the struct is read-only. The default value
 * of the struct equals Zero, because TextOffset defaults to (0, 0).
 */
namespace Pelravel.Responder.Records.Views.TextEditing.Models
{
    /// <summary>
    /// Represents a text selector range of <see cref="TextOffset"/> values.
    /// </summary>
    public readonly struct SelectionRange
    {
        /// <summary>
        /// Creates a new instance of <see cref="SelectionRange"/>.
        /// </summary>
        public SelectionRange(TextOffset start, TextOffset end) : this(new TextOffsetRange(start, end))
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="SelectionRange"/>.
        /// </summary>
        /// <param name="range"></param>
        public SelectionRange(TextOffsetRange range) : this(range, range.Start)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="SelectionRange"/>.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="anchor">The anchor position/index.</param>
        public SelectionRange(
            TextOffsetRange range,
            TextOffset anchor)
        {
            // Nothing checks that the anchor lies inside the range; the two shorter constructors
            // place it at range.Start.
            Range = range;
            Anchor = anchor;
        }

        /// <summary>
        /// Gets the range.
        /// </summary>
        public TextOffsetRange Range { get; }

        /// <summary>
        /// Gets the anchor position.
        /// </summary>
        public TextOffset Anchor { get; }

        /// <summary>
        /// Gets whether the selection range is valid.
        /// </summary>
        public bool IsValid => Range.IsValid;

        /// <summary>
        /// Gets the minimum offset of the range.
        /// </summary>
        public TextOffset MinOffset => Range.MinOffset;

        /// <summary>
        /// Gets the maximum offset of the range.
        /// </summary>
        public TextOffset MaxOffset => Range.MaxOffset;

        /// <summary>
        /// Gets the start offset of the range.
        /// </summary>
        public TextOffset Start => Range.Start;

        /// <summary>
        /// Gets the end offset of the range.
        /// </summary>
        public TextOffset End => Range.End;

        /// <summary>
        /// Gets whether the text offset range has a length.
        /// </summary>
        public bool HasLength => Range.HasLength;

        /// <summary>
        /// Updates the end of a selection range.The anchor won't be updated.
        /// </summary>
        /// <param name="end">The new end.</param>
        /// <returns>A new instance of <see cref="SelectionRange"/>.</returns>
        public SelectionRange UpdateEnd(TextOffset end)
        {
            // Start stays fixed and only End moves, as when extending a selection; e.g. Start (0,
            // 2), Anchor (0, 2) and new end (1, 4) give (0, 2) to (1, 4) with Anchor still (0, 2).
            return new SelectionRange(new TextOffsetRange(Start, end), Anchor);
        }

        /// <summary>
        /// Updates the end of a selection range. The anchor is also updated.
        /// </summary>
        /// <param name="end">The new end.</param>
        /// <returns>A new instance of <see cref="SelectionRange"/>.</returns>
        public SelectionRange UpdateEndAndAnchor(TextOffset end)
        {
            // Same as UpdateEnd but the anchor follows the new end, so for new end (1, 4) the
            // Anchor becomes (1, 4).
            return new SelectionRange(new TextOffsetRange(Start, end), end);
        }

        /// <summary>
        /// Gets an invalid range.
        /// </summary>
        public static SelectionRange Invalid => new SelectionRange(TextOffsetRange.Invalid);

        /// <summary>
        /// Gets zero.
        /// </summary>
        public static SelectionRange Zero => new SelectionRange(TextOffsetRange.Zero);
    }
}
