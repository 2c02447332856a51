/*
 * Represents an empty line with no formatted text; it draws nothing, but gives fixed caret,
 * selection and hit-test answers so the caret can sit on that line.
 */
using System.Windows;
using System.Windows.Media;
using Pelravel.Responder.App.Views.Records.TextEditing.Extensions;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Visuals;

public class TextLinePlaceholderVisual : ITextLineVisual
{
	public int StartOffset { get; }
	public int EndOffset { get; }
	public Rect Bounds { get; }
	public int Length { get; }

	public TextLinePlaceholderVisual(int lineStart, Rect bounds)
	{
		StartOffset = lineStart;
		// Covers exactly one offset, the text's length, so offset lookups can find this line.
		EndOffset = lineStart + 1;
		Bounds = bounds;
		Length = 1;
	}

	public Geometry GetHighlightBounds(int start, int end)
	{
		// A fixed 4-wide strip at the left edge, whatever start and end are, so a selection over
		// the empty line stays visible.
		var rect = new Rect(0, Bounds.Y, 4, Bounds.Height);
		return new RectangleGeometry(rect);
	}

	public Rect GetCaretPosition(int offset)
	{
		return new Rect(0, Bounds.Y, 1, Bounds.Height);
	}

	public int GetOffsetFromPosition(Point position)
	{
		return StartOffset;
	}

	public void Draw(DrawingContext dc, Point origin)
	{
		// Draw nothing, only to show caret
	}

	public void Cleanup() { }
}
