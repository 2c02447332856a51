/*
 * Wraps one formatted TextLine together with its offset range and rectangle within the item, and
 * converts between item offsets and x distances through the TextLine's character hits. Offsets
 * passed in are item offsets, matching the indices the line was formatted with.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using Pelravel.Responder.App.Views.Records.TextEditing.Extensions;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Visuals;

public class TextLineVisual : ITextLineVisual
{
	public TextLine TextLine { get; }
	public int StartOffset { get; }
	public int EndOffset { get; }
	public Rect Bounds { get; }
	public int Length { get; }

	public TextLineVisual(TextLine textLine, int lineStart, Rect bounds)
	{
		TextLine = textLine;
		StartOffset = lineStart;
		// Exclusive end; Length includes any newline characters the line holds.
		EndOffset = lineStart + textLine.Length;
		Bounds = bounds;
		Length = textLine.Length;
	}

	public Geometry GetHighlightBounds(int start, int end)
	{
		try
		{
			var lineStartOffset = Math.Max(StartOffset, start);
			var lineEndOffset = Math.Min(EndOffset, end);
			var startPoint = TextLine.GetDistanceFromCharacterHit(new CharacterHit(lineStartOffset, 0));
			var endPoint = TextLine.GetDistanceFromCharacterHit(new CharacterHit(lineEndOffset, 0));
			// Offsets are clipped to this line, and a minimum width of 2 keeps a zero-length piece
			// visible.
			return new RectangleGeometry(new Rect(Bounds.X + startPoint, Bounds.Y, Math.Max(2, endPoint - startPoint), TextLine.Height));
		}
		catch (Exception e)
		{
			Console.WriteLine(e);
		}
		// A failed lookup is written to the console and returns an empty geometry, which
		// GetRelativeSelectionBounds skips.
		return Geometry.Empty;
	}

	public Rect GetCaretPosition(int offset)
	{
		try
		{
			var caretOffsetX = TextLine.GetDistanceFromCharacterHit(new CharacterHit(offset, 0));
			return new Rect(caretOffsetX, Bounds.Y, 1, TextLine.Height);
		}
		catch (Exception e)
		{
			Console.WriteLine(e);
		}
		return new Rect(0, 0, 0, 0);
	}

	public int GetOffsetFromPosition(Point position)
	{
		var characterHit = TextLine.GetCharacterHitFromDistance(position.X);
		// Past the end of a line without a newline, the leading index is used so the result stays
		// below EndOffset, which is the next line's start.
		if (position.X > TextLine.Width && TextLine.NewlineLength <= 0)
		{
			return characterHit.FirstCharacterIndex;
		}
		return characterHit.FirstCharacterIndex + characterHit.TrailingLength;
	}

	public void Draw(DrawingContext dc, Point origin)
	{
		TextLine.Draw(dc, origin, InvertAxes.None);
	}

	public void Cleanup()
	{
		// Disposes the formatted line, so this object must not be drawn or queried afterward.
		TextLine.Dispose();
	}
}
