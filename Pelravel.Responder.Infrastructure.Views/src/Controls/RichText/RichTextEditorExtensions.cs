/*
 * Extension helpers that read formatting from a WPF TextRange selection, locate hyperlinks around
 * it, and shape its text for editing. Most queries look only at the range's start and end
 * pointers, or walk context positions forward from Start to End. FindNextObject and
 * FindParentObject together drive GetHyperlinkInRange, which the hyperlink editor uses to decide
 * whether to edit an existing link. CoerceToSingleParagraph and GetTextExact prepare the range and
 * label before editing, and NavigateUri hands a link's address to the system browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Reflection;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
	public static class RichTextEditorExtensions
	{
		/// <summary>
		/// GetPropertyValue yields DependencyProperty.UnsetValue when the range holds mixed values,
		/// and that fails the type test, so a selection with two font sizes returns defaultValue.
		/// </summary>
		public static T GetValueInRange<T>(this TextRange textRange, DependencyProperty property, T defaultValue)
		{
			T value;

			if (textRange.GetPropertyValue(property) is T tValue)
			{
				value = tValue;
			}
			else
			{
				value = defaultValue;
			}

			return value;
		}

		/// <summary>
		/// Reports a marker style only when both ends of the range sit in list items of the same
		/// List; a range spanning two lists, or plain paragraphs, gives None.
		/// </summary>
		public static TextMarkerStyle GetMarkerStyleInRange(this TextRange textRange)
		{
			var startParagraph = textRange.Start.Paragraph;
			var endParagraph = textRange.End.Paragraph;
			if (startParagraph != null && endParagraph != null)
			{
				if (startParagraph.Parent is ListItem startListItem)
				{
					if (endParagraph.Parent is ListItem endListItem)
					{
						if (startListItem.List != null && Equals(startListItem.List, endListItem.List))
						{
							return startListItem.List.MarkerStyle;
						}
					}
				}
			}

			return TextMarkerStyle.None;
		}

		/// <summary>
		/// Lazily walks context positions from Start to End and yields a paragraph each time the
		/// pointer enters a different one, so each paragraph touched by the range appears once, in
		/// document order.
		/// </summary>
		public static IEnumerable<Paragraph> GetParagraphsInRange(this TextRange textRange)
		{
			Paragraph currentParagraph = null;

			var pointer = textRange.Start;
			while (pointer != null && pointer.CompareTo(textRange.End) <= 0)
			{
				if (pointer.Paragraph != null && !Equals(currentParagraph, pointer.Paragraph))
				{
					currentParagraph = pointer.Paragraph;
					yield return currentParagraph;
				}

				pointer = pointer.GetNextContextPosition(LogicalDirection.Forward);
			}
		}

		/// <summary>
		/// Reads the property from the start paragraph only, ignoring later paragraphs in the
		/// range; returns defaultValue when the start is outside a paragraph or the value has
		/// another type.
		/// </summary>
		public static T GetValueInParagraph<T>(this TextRange textRange, DependencyProperty property, T defaultValue)
		{
			var startParagraph = textRange.Start.Paragraph;
			if (startParagraph == null)
				return defaultValue;

			T value;

			if (startParagraph.GetValue(property) is T tValue)
			{
				value = tValue;
			}
			else
			{
				value = defaultValue;
			}

			return value;
		}

		/// <summary>
		/// Prefers the first hyperlink that begins inside the range, then falls back to one
		/// enclosing the start; either is returned only if it contains both ends of the selection.
		/// </summary>
		public static Hyperlink GetHyperlinkInRange(this TextRange textRange)
		{
			var hyperlink = FindNextObject<Hyperlink>(textRange.Start, textRange.End)
				?? FindParentObject<Hyperlink>(textRange.Start);

			if (hyperlink != null)
			{
				var hyperlinkRange = new TextRange(hyperlink.ElementStart, hyperlink.ElementEnd);
				if (hyperlinkRange.Contains(textRange.Start) && hyperlinkRange.Contains(textRange.End))
				{
					return hyperlink;
				}
			}

			return null;
		}

		public static T FindNextObject<T>(TextPointer startPos, TextPointer endPos)
			where T : DependencyObject
		{
			var position = startPos;
			while (position != null && position.CompareTo(endPos) <= 0)
			{
				// GetAdjacentElement finds an element whose opening edge directly follows this
				// position, so only elements beginning inside the range are found.
				if (position.GetAdjacentElement(LogicalDirection.Forward) is T element)
					return element;

				position = position.GetNextContextPosition(LogicalDirection.Forward);
			}

			return null;
		}

		public static T FindParentObject<T>(TextPointer pos)
			where T : DependencyObject
		{
			// Climbs the TextElement ancestors, so a pointer inside a Run within a Hyperlink finds
			// the Hyperlink.
			for (var element = pos.Parent as TextElement; element != null; element = element.Parent as TextElement)
			{
				if (element is T tElement)
					return tElement;
			}

			return null;
		}

		/// <summary>
		/// A range crossing paragraphs is cut back to the end of its start paragraph; if the start
		/// has no paragraph, it collapses to an empty range at Start.
		/// </summary>
		public static TextRange CoerceToSingleParagraph(this TextRange textRange)
		{
			if (!Equals(textRange.Start.Paragraph, textRange.End.Paragraph))
			{
				if (textRange.Start.Paragraph != null)
				{
					return new TextRange(textRange.Start, textRange.Start.Paragraph.ContentEnd);
				}

				return new TextRange(textRange.Start, textRange.Start);
			}

			return textRange;
		}

		public static RoutedUICommand ToRoutedCommand(this TextAlignment alignment)
		{
			return alignment switch
			{
				TextAlignment.Left => EditingCommands.AlignLeft,
				TextAlignment.Center => EditingCommands.AlignCenter,
				TextAlignment.Right => EditingCommands.AlignRight,
				TextAlignment.Justify => EditingCommands.AlignJustify,
				_ => null,
			};
		}

		/// <summary>
		/// The TextRange.Text property returns a neat string representation of the document, but it
		/// filters out some whitespace pieces (like \n), which may sometimes disturb the index computation.
		/// To get exact representation of the document, use this private method from TextRange.GetText
		/// https://referencesource.microsoft.com/#PresentationFramework/src/Framework/System/Windows/Documents/TextRange.cs
		/// </summary>
		public static string GetTextExact(this TextRange textRange)
		{
			// Any failure of the reflective lookup or call falls back to TextRange.Text, whose
			// whitespace may differ.
			try
			{
				MethodInfo getTextInternal = typeof(TextRange).Assembly.GetType("System.Windows.Documents.TextRangeBase")
					.GetMethod("GetTextInternal", BindingFlags.Static | BindingFlags.NonPublic, null,
						new Type[2] {typeof(TextPointer), typeof(TextPointer)}, null);
				object[] args = {textRange.Start, textRange.End};
				return getTextInternal.Invoke(null, args) as string;
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				return textRange.Text;
			}
		}

		public static void NavigateUri(this Uri uri)
		{
			try
			{
				// A null address does nothing, and any error from opening the browser is only
				// written to the console.
				if (uri == null)
					return;
				Infrastructure.Util.Browser.NativeBrowser.OpenBrowser(uri.OriginalString);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}
}
