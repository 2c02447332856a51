/*
 * The text of one note text item for the text formatter: runs of characters in the item's font,
 * a line break for each newline, and the end of the paragraph after the last character.
 */
using System.Globalization;
using System.Windows.Media.TextFormatting;

namespace Pelravel.Responder.App.Views.Records.TextEditing.TextRendering;

public class EditorTextSource : TextSource
{
    public EditorTextSource(double pixelsPerDip)
    {
        PixelsPerDip = pixelsPerDip;
    }

    public string Text { get; set; } = string.Empty;

    public EditorFontRendering FontRendering { get; set; }

    /// <summary>
    /// A newline ends the line and counts as one character, so the next line starts after it.
    /// </summary>
    public override TextRun GetTextRun(int textSourceCharacterIndex)
    {
        if (textSourceCharacterIndex >= Text.Length)
        {
            return new TextEndOfParagraph(1);
        }

        if (Text[textSourceCharacterIndex] == '\n')
        {
            return new TextEndOfLine(1);
        }

        var newline = Text.IndexOf('\n', textSourceCharacterIndex);
        var length = (newline < 0 ? Text.Length : newline) - textSourceCharacterIndex;
        return new TextCharacters(Text, textSourceCharacterIndex, length, new EditorTextRunProperties(FontRendering, PixelsPerDip));
    }

    public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
    {
        var length = Math.Min(textSourceCharacterIndexLimit, Text.Length);
        var range = new CharacterBufferRange(Text, 0, length);
        return new TextSpan<CultureSpecificCharacterBufferRange>(length, new CultureSpecificCharacterBufferRange(CultureInfo.CurrentUICulture, range));
    }

    public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
    {
        return textSourceCharacterIndex;
    }
}
