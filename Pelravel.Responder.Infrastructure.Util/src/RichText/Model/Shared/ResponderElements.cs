/*
 * Names the style properties and their literal values in the Responder text model. They are
 * spelled like the XAML attribute names in XamlElements, except TextAlign, which XAML spells
 * TextAlignment.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Shared;

public static class ResponderElements
{
    public const string ResponderBackground = "Background";
    public const string ResponderForeground = "Foreground";
    public const string ResponderBorderBrush = "BorderBrush";
    public const string ResponderBorderThickness = "BorderThickness";
    public const string ResponderPadding = "Padding";
    public const string ResponderFontFamily = "FontFamily";
    public const string ResponderFontSize = "FontSize";
    public const string ResponderFontWeight = "FontWeight";
    public const string ResponderFontStyle = "FontStyle";
    public const string ResponderTextAlign = "TextAlign";
    public const string ResponderTextIndent = "TextIndent";
    public const string ResponderTextDecorations = "TextDecorations";

    /// <summary>
    /// These are the values paired with the properties above, as in FontWeight Bold or
    /// TextDecorations Underline.
    /// </summary>
    public const string ResponderFontWeightBold = "Bold";
    public const string ResponderTextDecorationsUnderline = "Underline";
    public const string ResponderTextDecorationsStrikethrough = "Strikethrough";
    public const string ResponderFontStyleItalic = "Italic";
}
