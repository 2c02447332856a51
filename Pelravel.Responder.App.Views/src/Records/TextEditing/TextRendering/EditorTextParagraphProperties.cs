/*
 * The paragraph settings the text formatter lays out a note text item with: left to right,
 * wrapped at the item's width, in its font, alignment and line height.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace Pelravel.Responder.App.Views.Records.TextEditing.TextRendering;

public class EditorTextParagraphProperties : TextParagraphProperties
{
    public EditorTextParagraphProperties(EditorFontRendering fontRendering, double pixelsPerDip)
    {
        TextAlignment = fontRendering.TextAlignment;
        LineHeight = fontRendering.LineHeight;
        DefaultTextRunProperties = new EditorTextRunProperties(fontRendering, pixelsPerDip);
    }

    public override FlowDirection FlowDirection => FlowDirection.LeftToRight;

    public override TextAlignment TextAlignment { get; }

    public override double LineHeight { get; }

    public override bool FirstLineInParagraph => false;

    public override TextRunProperties DefaultTextRunProperties { get; }

    public override TextWrapping TextWrapping => TextWrapping.Wrap;

    public override TextMarkerProperties TextMarkerProperties => null;

    public override double Indent => 0;
}
