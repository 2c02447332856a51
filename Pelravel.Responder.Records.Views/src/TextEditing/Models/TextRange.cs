/*
 * Holds a pair of plain character offsets within one text, used for edit ranges and substrings.
 * MinOffset, MaxOffset and Length normalize the direction, so (7) to (3) has Length 4, and
 * default(TextRange) is (0) to (0).
 */
namespace Pelravel.Responder.Records.Views.TextEditing.Models
{
    /// <summary>
    /// Represents an offset within an overall text.
    /// </summary>
    public readonly struct TextRange
    {
        /// <summary>
        /// Creates a new instance of <see cref="TextRange"/>.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public TextRange(int start, int end)
        {
            // Start may exceed end; callers that want ordered bounds read MinOffset and MaxOffset.
            StartOffset = start;
            EndOffset = end;
        }

        /// <summary>
        /// Gets the start offset.
        /// </summary>
        public int StartOffset { get; }

        /// <summary>
        /// Gets the end offset.
        /// </summary>
        public int EndOffset { get; }

        /// <summary>
        /// Gets the minimum offset.
        /// </summary>
        public int MinOffset => StartOffset <= EndOffset ? StartOffset : EndOffset;

        /// <summary>
        /// Gets the maximum offset.
        /// </summary>
        public int MaxOffset => StartOffset <= EndOffset ? EndOffset : StartOffset;

        /// <summary>
        /// Gets the length of the range.
        /// </summary>
        public int Length => MaxOffset - MinOffset;

        /// <summary>
        /// Gets whether the range is valid.
        /// </summary>
        public bool IsValid => StartOffset >= 0 && EndOffset >= 0;

        /// <summary>
        /// Gets an invalid range.
        /// </summary>
        public static TextRange Invalid => new TextRange(-1, -1);

        /// <inheritdoc/>
        public override string ToString()
        {
            // Keeps the given order in the text, e.g. "(7) to (3)", unlike Length and the Min and
            // Max offsets.
            return $"({StartOffset}) to ({EndOffset})";
        }
    }
}
