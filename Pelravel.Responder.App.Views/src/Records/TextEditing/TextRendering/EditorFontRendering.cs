/*
 * Bundles the immutable font settings used to format lines. Value equality lets the text visual
 * tell whether its lines need reformatting. Equality and hashing compare every setting except
 * LineHeight.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.App.Views.Records.TextEditing.TextRendering;

public class EditorFontRendering
{
	public EditorFontRendering(double emSize, double lineHeight, TextAlignment alignment,
		TextDecorationCollection decorations, Brush textColor, Typeface face)
	{
		FontSize = emSize;
		LineHeight = lineHeight;
		TextAlignment = alignment;
		TextDecorations = decorations;
		TextColor = textColor;
		Typeface = face;
	}

	public double FontSize { get; }
	public double LineHeight { get; }
	public TextAlignment TextAlignment { get; }
	public TextDecorationCollection TextDecorations { get; }
	public Brush TextColor { get; }
	public Typeface Typeface { get; }

	public override bool Equals(object obj)
	{
		return obj is EditorFontRendering other && Equals(other);
	}

	protected bool Equals(EditorFontRendering other)
	{
		return FontSize.Equals(other.FontSize) &&
		       TextAlignment == other.TextAlignment &&
		       Equals(TextDecorations, other.TextDecorations) &&
		       Equals(TextColor, other.TextColor) &&
		       Equals(Typeface, other.Typeface);
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(FontSize, (int)TextAlignment, TextDecorations, TextColor, Typeface);
	}
}
