/*
 * Breaks a text item's string into formatted lines, sizes and draws them, and answers caret,
 * selection, hit-test and keyboard-navigation queries from those lines. MeasureOverride rebuilds
 * the lines at the available width. OnRender first rebuilds them if the font settings differ from
 * those used in the last layout, then draws each search-match highlight before drawing its line.
 * Every offset query scans _textLines, so it reflects the last layout, and before any layout it
 * yields 0, null or Invalid. Empty text, or text ending in a newline, gets a trailing empty line
 * so the caret has somewhere to sit.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using Pelravel.Responder.App.Views.Records.TextEditing.Extensions;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;
using Pelravel.Responder.App.Views.Records.TextEditing.TextRendering;
using Pelravel.Responder.Core.DataModel.ViewModels;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Visuals;

public class TextItemVisual : BaseItemVisual<Pelravel.Responder.App.ViewModels.Records.Notes.Items.INoteTextItemViewModel>
{
	/// <summary>
	/// Lines in top-to-bottom order with contiguous offsets, always rebuilt as a whole by
	/// UpdateTextLines and disposed through CleanupTextLines.
	/// </summary>
	private readonly List<ITextLineVisual> _textLines;
	/// <summary>
	/// Settings the current lines were formatted with; ValidateVisualLines compares against it to
	/// spot a font change that arrived without a new measure pass.
	/// </summary>
	private EditorFontRendering _currentFontRendering;

	public static readonly DependencyProperty TextProperty =
		DependencyProperty.Register(nameof(Text), typeof(string), typeof(TextItemVisual),
			new FrameworkPropertyMetadata(string.Empty));

	/// <summary>
	/// Registered as inheritable, so a brush set on an ancestor flows down to every item without
	/// per-item assignment.
	/// </summary>
	public static readonly DependencyProperty HighlightBrushProperty =
		TextEditor.HighlightBrushProperty.AddOwner(typeof(BaseItemVisual),
			new FrameworkPropertyMetadata(Brushes.LightSkyBlue, FrameworkPropertyMetadataOptions.Inherits));

	public static readonly DependencyProperty HighlightTextProperty =
		TextEditor.HighlightTextProperty.AddOwner(typeof(BaseItemVisual),
			new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits));

	public string Text
	{
		get => (string)GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

	public Brush HighlightBrush
	{
		get => (Brush)GetValue(HighlightBrushProperty);
		set => SetValue(HighlightBrushProperty, value);
	}
	public string HighlightText
	{
		get => (string)GetValue(HighlightTextProperty);
		set => SetValue(HighlightTextProperty, value);
	}
	public override int Length => Text?.Length ?? 0;

	static TextItemVisual()
	{
		FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TextItemVisual),
			new FrameworkPropertyMetadata(typeof(TextItemVisual)));
	}

	public TextItemVisual(Pelravel.Responder.App.ViewModels.Records.Notes.Items.INoteTextItemViewModel item) : base(item)
	{
		_textLines = new List<ITextLineVisual>();
		// One-way, so the visual only reads the source's Text and never writes it back.
		SetBinding(TextProperty, new Binding(nameof(Text)) { Mode = BindingMode.OneWay });
	}

	/// <summary>
	/// Finds the line holding offset and adds the direction's integer value to that line's index;
	/// returns null when no line holds the offset or the neighbouring index falls outside the list.
	/// </summary>
	public int? FindNextTextOffset(int offset, VerticalDirection direction)
	{
		var currentVisual = _textLines.FirstOrDefault(x => x.Contains(offset));
		if (currentVisual != null)
		{
			var index = _textLines.IndexOf(currentVisual) + (int)direction;
			if (index >= 0 && index < _textLines.Count)
			{
				return _textLines[index].StartOffset;
			}
		}
		return null;
	}

	public TextOffset FindFirstLineOffset(int index)
	{
		var firstLine = _textLines.FirstOrDefault();
		if (firstLine != null)
		{
			return new TextOffset(index, firstLine.StartOffset);
		}
		return TextOffset.Invalid;
	}

	/// <summary>
	/// Returns the start offset of the last line, not the text's end.
	/// </summary>
	public TextOffset FindLastTextOffset(int index)
	{
		var lastLine = _textLines.LastOrDefault();
		if (lastLine != null)
		{
			return new TextOffset(index, lastLine.StartOffset);
		}
		return TextOffset.Invalid;
	}

	/// <summary>
	/// Moves past one run of characters of the same class, then past any whitespace after it.
	/// Example: "foo bar" from 0 skips letters to 3, then the space to 4. Whitespace is not a
	/// letter or digit, so a punctuation run also swallows the spaces after it: "a.. b" from 1
	/// returns 4.
	/// </summary>
	public override bool TryFindNextWordOffset(int offset, out int resultOffset)
	{
		resultOffset = offset;
		if (offset == Length)
		{
			return false;
		}
		var curChar = Text[resultOffset];
		if (char.IsWhiteSpace(curChar))
		{
			resultOffset = FindNextOffset(resultOffset, char.IsWhiteSpace);
			return true;
		}
		resultOffset = FindNextOffset(offset, c => char.IsLetterOrDigit(c) == char.IsLetterOrDigit(curChar));
		if (resultOffset != Length && char.IsWhiteSpace(Text[resultOffset]))
		{
			resultOffset = FindNextOffset(resultOffset, char.IsWhiteSpace);
		}
		return true;
	}

	/// <summary>
	/// Returns the offset just after the next '\n'; example: "ab\ncd" from 0 finds '\n' at 2 and
	/// returns 3. With no newline ahead, it returns false.
	/// </summary>
	public override bool TryFindNextParagraphOffset(int offset, out int resultOffset)
	{
		resultOffset = offset;
		if (offset == Length)
		{
			return false;
		}
		var index = FindNextOffset(resultOffset, NotNewLine);
		if (index != Length)
		{
			resultOffset = index + 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Skips whitespace backwards, then the run matching the class of the character before.
	/// Example: "foo bar" from 4 skips the space to 3, sees 'o' and walks back to 0.
	/// </summary>
	public override bool TryFindPreviousWordOffset(int offset, out int resultOffset)
	{
		resultOffset = offset;
		if (offset == 0)
		{
			return false;
		}
		resultOffset = FindNextOffset(resultOffset, char.IsWhiteSpace, true);
		if (resultOffset != 0)
		{
			var checkChar = Text[resultOffset - 1];
			resultOffset = FindNextOffset(resultOffset, c => char.IsLetterOrDigit(c) == char.IsLetterOrDigit(checkChar), true);
		}
		return true;
	}

	public override bool TryFindPreviousParagraphOffset(int offset, out int resultOffset)
	{
		resultOffset = offset;
		if (offset == 0)
		{
			return false;
		}
		// Starting one step back jumps over a '\n' right before the caret, so the result is the
		// previous paragraph's start. Example: "ab\ncd" from 3 returns 0; from 5 it stops at 3.
		resultOffset = FindNextOffset(resultOffset - 1, NotNewLine, true);
		return resultOffset != offset;
	}

	public override Geometry GetRelativeSelectionBounds(int start, int end)
	{
		var geometryGroup = new GeometryGroup();
		foreach (var vl in _textLines.Where(x => x.Intersects(start, end)))
		{
			var relativeHighlightBounds = vl.GetHighlightBounds(start, end);
			if (!relativeHighlightBounds.IsEmpty())
			{
				geometryGroup.Children.Add(relativeHighlightBounds);
			}
		}
		return geometryGroup;
	}

	/// <summary>
	/// Falls back to the last empty trailing line, then to an empty rectangle when there are no
	/// lines at all.
	/// </summary>
	public override Rect GetRelativeCaretPosition(int offset)
	{
		var vl = _textLines.FirstOrDefault(x => x.Contains(offset)) ?? _textLines.OfType<TextLinePlaceholderVisual>().LastOrDefault();
		if (vl != null)
		{
			return vl.GetCaretPosition(offset);
		}
		return new Rect(0, 0, 0, 0);
	}

	public override int GetOffsetFromPosition(Point position)
	{
		return _textLines.FirstOrDefault(x => x.Contains(position))?.GetOffsetFromPosition(position) ?? 0;
	}

	public int GetLineStartOffset(int offset)
	{
		return _textLines.FirstOrDefault(x => x.Contains(offset))?.StartOffset ?? 0;
	}

	public int GetLineEndOffset(int offset)
	{
		var lineVisual = _textLines.FirstOrDefault(x => x.Contains(offset));
		if (lineVisual == null)
		{
			return 0;
		}
		// EndOffset is exclusive, so a line covering 0..5 yields 4.
		return lineVisual.EndOffset - 1;
	}

	protected override Size MeasureOverride(Size constraint)
	{
		UpdateTextLines(constraint.Width);
		// Height is the sum of line heights; width always echoes the constraint.
		var lineTotalHeight = _textLines.Sum(x => x.Bounds.Height);
		return new Size(constraint.Width, lineTotalHeight);
	}

	protected override void OnRender(DrawingContext dc)
	{
		base.OnRender(dc);

		ValidateVisualLines();
		var origin = new Point(0, 0);

		// Case-insensitive start indices of every match; start and end become -1 once matches run
		// out.
		var indices = Text.GetIndexesOfKeyword(HighlightText, StringComparison.OrdinalIgnoreCase).ToList();
		var index = 0;
		var start = index < indices.Count ? indices[index] : -1;
		var end = index < indices.Count ? start + HighlightText.Length : -1;
		var patternLength = HighlightText.Length;

		foreach (var line in _textLines)
		{
			while (line.Intersects(start, end))
			{
				var localStart = Math.Max(line.StartOffset, start);
				var localEnd = Math.Min(line.EndOffset, end);
				// Characters of the current match piece on this line. Example: a 6-character match
				// at 8 on a line ending at 10 gives 2, so the else branch continues with 10..14
				// and 4 remaining characters, which the next line finishes.
				var charCount = localEnd - start;

				var rectangle = line.GetHighlightBounds(localStart, localEnd);
				dc.DrawGeometry(HighlightBrush, null, rectangle);

				if (charCount == patternLength)
				{
					//  highlight has been rendered
					index++;
					start = index < indices.Count ? indices[index] : -1;
					end = index < indices.Count ? start + HighlightText.Length : -1;
					patternLength = HighlightText.Length;
				}
				else
				{
					// Text has soft line break (couldn't fit on same line), so move to next line
					start = localEnd;
					end = localEnd + (patternLength - charCount);
					patternLength -= charCount;
				}
			}
			// Drawn after its highlights so the text sits on top of them.
			line.Draw(dc, origin);
			origin.Y += line.Bounds.Height;
		}
	}

	private void ValidateVisualLines()
	{
		var newRendering = CreateFontRendering();
		if (!Equals(_currentFontRendering, newRendering))
		{
			// Reuses the last measured width, since no new constraint is available while
			// rendering.
			UpdateTextLines(DesiredSize.Width);
		}
	}

	private void UpdateTextLines(double width)
	{
		// Old lines are disposed before new ones replace them.
		CleanupTextLines();
		var dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
		_currentFontRendering = CreateFontRendering();
		var textSource = new EditorTextSource(dpi) { Text = Text, FontRendering = _currentFontRendering };
		var prop = new EditorTextParagraphProperties(_currentFontRendering, dpi);
		var formatter = TextFormatter.Create();
		var position = 0;
		var point = new Point(0, 0);

		while (position < textSource.Text.Length)
		{
			// Each line is formatted from the full text source at position, so its character
			// indices are offsets in the whole item.
			var line = formatter.FormatLine(textSource, position, width, prop, null);
			_textLines.Add(new TextLineVisual(line, position, new Rect(point.X, point.Y, width, Math.Max(0, line.Height))));
			position += line.Length;
			point.Y += line.Height;
		}

		// The empty line starts at Text.Length, directly below the last formatted line.
		if (string.IsNullOrEmpty(Text) || Text.IsLastCharNewline())
		{
			var textLinePlaceholder = CreatePlaceHolder(position, point, width, dpi);
			_textLines.Add(textLinePlaceholder);
		}
	}

	private TextLinePlaceholderVisual CreatePlaceHolder(int textStorePosition, Point linePosition, double width, double dpi)
	{
		// A single space is formatted only to get a line height matching the current font.
		var textSource = new EditorTextSource(dpi) { Text = " ", FontRendering = _currentFontRendering };
		var prop = new EditorTextParagraphProperties(_currentFontRendering, dpi);
		using var line = TextFormatter.Create().FormatLine(textSource, 0, width, prop, null);
		return new TextLinePlaceholderVisual(textStorePosition, new Rect(linePosition.X, linePosition.Y, width, Math.Max(0, line.Height)));
	}

	private EditorFontRendering CreateFontRendering()
	{
		var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
		// An explicitly set desired line height wins over the Block line height.
		var lineHeight = TextBlockExtensions.GetDesiredLineHeight(this) ?? Block.GetLineHeight(this);
		return new EditorFontRendering(FontSize, lineHeight, TextAlignment.Left, null, Foreground, typeface);
	}

	/// <summary>
	/// Walks toward Length, or toward 0 in reverse, while the predicate holds, and returns the
	/// first offset where it fails or the bound. Reverse tests the character before the offset, so
	/// the result is always a caret position: "ab c" from 4 stops at once on 'c'.
	/// </summary>
	private int FindNextOffset(int offset, Func<char, bool> shouldContinue, bool reverse = false)
	{
		var endIndex = reverse ? 0 : Length;
		if (offset == endIndex)
		{
			return offset;
		}

		var indexInc = reverse ? -1 : 1;
		var result = offset;
		var index = reverse ? offset - 1 : offset;
		while (result != endIndex && shouldContinue(Text[index]))
		{
			result += indexInc;
			index += indexInc;
		}
		return result;
	}

	private static bool NotNewLine(char c) => c != '\n';

	private void CleanupTextLines()
	{
		_textLines.ForEach(x => x.Cleanup());
		_textLines.Clear();
	}

	/// <summary>
	/// Disposes the formatted lines after the base cleanup.
	/// </summary>
	public override void Cleanup()
	{
		base.Cleanup();
		CleanupTextLines();
	}
}
