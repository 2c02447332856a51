/*
 * Reads and writes a RichTextEditor's content as RTF by passing the RTF data format to
 * CommonRichTextConverter, which does all the stream work and error wrapping.
 */
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText.Converters;

public class RtfRichTextConverter : IRichTextConverter {
    public string? GetText(RichTextEditor editor) {
        return CommonRichTextConverter.GetText(editor, DataFormats.Rtf);
    }

    public void SetText(RichTextEditor editor, string? text) {
        CommonRichTextConverter.SetText(editor, text, DataFormats.Rtf);
    }
}
