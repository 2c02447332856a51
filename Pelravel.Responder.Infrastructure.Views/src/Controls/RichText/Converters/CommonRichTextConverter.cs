/*
 * Moves a RichTextEditor's whole document to and from a string in a given WPF data format such as
 * XAML or RTF. Both directions work on a TextRange spanning the full document and a memory stream,
 * and any failure is rethrown as a RichTextConversionException naming the format.
 */
using Pelravel.Responder.Infrastructure.Util.RichText.Exceptions;
using System;
using System.IO;
using System.Text;
using System.Windows.Documents;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText.Converters;

public static class CommonRichTextConverter {
    public static string? GetText(RichTextEditor editor, string dataFormat) {
        try {
            var returnValue = string.Empty;
            var textRange = new TextRange(editor.Document.ContentStart, editor.Document.ContentEnd);
            // A document with no text, or text that is exactly one newline, counts as empty and
            // returns an empty string without serializing.
            if (string.IsNullOrEmpty(textRange.Text) || textRange.Text.Equals(Environment.NewLine)) {
                return returnValue;
            }

            using var memory = new MemoryStream();
            // Passing true keeps the text elements themselves in the saved output, not only their
            // content.
            textRange.Save(memory, dataFormat, true);
            // Encoding.Default is UTF-8 on modern .NET, matching the UTF-8 bytes SetText writes,
            // so a round trip keeps non-ASCII text.
            returnValue = Encoding.Default.GetString(memory.ToArray());

            return returnValue;
        }
        catch {
            throw new RichTextConversionException($"Error converting the RichTextEditor document to {dataFormat}");
        }
    }

    public static void SetText(RichTextEditor editor, string? text, string dataFormat) {
        try {
            // Null or empty input clears every block instead of loading, which pairs with GetText
            // returning an empty string for an empty document.
            if (string.IsNullOrEmpty(text)) {
                editor.Document.Blocks.Clear();
            }
            else {
                var textRange = new TextRange(editor.Document.ContentStart, editor.Document.ContentEnd);
                using var memory = new MemoryStream(Encoding.UTF8.GetBytes(text));
                // Loading replaces everything in the full-document range with the parsed content.
                textRange.Load(memory, dataFormat);
            }
        }
        catch {
            throw new RichTextConversionException($"Error updating the RichTextEditor document from {dataFormat}");
        }
    }
}
