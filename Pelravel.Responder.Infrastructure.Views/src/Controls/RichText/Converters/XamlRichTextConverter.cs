/*
 * Reads and writes a RichTextEditor's content as XAML through CommonRichTextConverter, and can
 * also rewrite incoming XAML into canonical form before loading it.
 */
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText.Converters;

public class XamlRichTextConverter : IRichTextConverter {
    public string? GetText(RichTextEditor editor) {
        return CommonRichTextConverter.GetText(editor, DataFormats.Xaml);
    }

    public void SetText(RichTextEditor editor, string? text) {
        CommonRichTextConverter.SetText(editor, text, DataFormats.Xaml);
    }

    public void SetAndCanonicalizeText(RichTextEditor editor, string? text, bool isLightMode) {
        // The text is parsed and re-rendered with the light-mode flag, so the editor always loads
        // the normalized XAML rather than the caller's original markup.
        var canonicalized = RichTextXamlProcessor.Canonicalize(text, isLightMode);
        SetText(editor, canonicalized);
    }
}
