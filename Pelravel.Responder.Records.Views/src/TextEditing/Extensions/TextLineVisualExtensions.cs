/*
 * Hit tests a rendered line by character offset, by point and by offset span. Each line covers the
 * half-open span from StartOffset up to but not including EndOffset.
 */
using Pelravel.Responder.Records.Views.TextEditing.Models;
using Pelravel.Responder.Records.Views.TextEditing.Visuals;
using System.Windows;
namespace Pelravel.Responder.Records.Views.TextEditing.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ITextLineVisual"/>.
    /// </summary>
    public static class TextLineVisualExtensions
    {
        /// <summary>
        /// Gets whether the line contains a given offset.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static bool Contains(this ITextLineVisual line, int offset)
        {
            // For a line from 10 to 20, offset 10 is inside and 20 is not.
            return offset >= line.StartOffset && offset < line.EndOffset;
        }

        /// <summary>
        /// Gets whether a line has a given offset and input position.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static bool Contains(this ITextLineVisual line, Point position)
        {
            // Works purely on the layout Bounds, independent of the line's offsets.
            return line.Bounds.Contains(position);
        }

        /// <summary>
        /// Gets whether a line intersects a given start and end offset.
        /// Circumstances where this is true:
        /// 1. If the start offset is less than the end offset and
        /// the start offset range is within the line.
        /// 2. If the end offset is greater than the line start offset
        /// and is within the line.
        /// 3. If the start is less than the line start and the
        /// end is greater than the line end.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="startOffset"></param>
        /// <param name="endOffset"></param>
        /// <returns>True if the given line intersects with the given start and end text offsets.</returns>
        public static bool Intersects(this ITextLineVisual line, int startOffset, int endOffset)
        {
            // For a line from 10 to 20, (12, 30) and (5, 15) match on an end, (5, 25) matches by
            // covering the line, and (20, 30) fails. The covering case needs startOffset not above
            // endOffset, so (25, 5) returns false.
            return Contains(line, startOffset)
                || Contains(line, endOffset)
                || ((startOffset <= line.StartOffset) && (endOffset >= line.EndOffset));
        }
    }
}
