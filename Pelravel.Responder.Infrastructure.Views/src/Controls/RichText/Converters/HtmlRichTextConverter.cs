/*
 * Reads and writes a RichTextEditor's content as HTML by going through XAML. Output takes editor
 * XAML, parses it into a Responder document and renders HTML. Input parses HTML into a Responder
 * document, renders XAML and loads that into the editor. Any failure in either chain surfaces as a
 * RichTextConversionException with a fixed message.
 */
using Pelravel.Responder.Infrastructure.Util.RichText;
using Pelravel.Responder.Infrastructure.Util.RichText.Exceptions;
using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText.Converters;

public class HtmlRichTextConverter : IRichTextConverter {
    public string? GetText(RichTextEditor editor) {
        try {
            // An editor whose text is empty or only a newline yields an empty string here, which
            // is what the XAML parser then receives.
            var xaml = CommonRichTextConverter.GetText(editor, System.Windows.DataFormats.Xaml);
            var document = XamlToResponder.ConvertToDocument(xaml);
            return ResponderToHtml.Convert(document);
        }
        catch {
            throw new RichTextConversionException("Error converting the RichTextEditor document to html");
        }
    }

    public void SetText(RichTextEditor editor, string? text) {
        try {
            var document = HtmlToResponder.Convert(text);
            // The document is turned into XAML first because the editor itself only loads XAML or
            // RTF streams through CommonRichTextConverter.
            var xaml = ResponderToXaml.ConvertDocument(document, true);
            CommonRichTextConverter.SetText(editor, xaml, System.Windows.DataFormats.Xaml);
        }
        catch {
            throw new RichTextConversionException("Error updating the RichTextEditor document from html");
        }
    }
}
