/*
 * Collects the element names, attribute names and literal attribute values of WPF flow-document
 * XAML, used when reading or writing XAML rich text. Block, inline, list, table, hyperlink and
 * line-break names have HTML counterparts in HtmlElements. The UI container names and the
 * blockquote styling values have no such HTML counterparts.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Shared;
public static class XamlElements
{
    // Namespaces
    public const string XamlNamespace = "xmlns";
    /// <summary>
    /// This is the value for the xmlns attribute; without it a XAML reader cannot map element names
    /// such as Paragraph to WPF types.
    /// </summary>
    public const string XamlNamespaceValue = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
    public const string XamlXmlSpace = "xml:space";
    /// <summary>
    /// preserve tells XML readers to keep spaces and line breaks in text exactly as written instead
    /// of normalizing them.
    /// </summary>
    public const string XamlXmlSpaceValue = "preserve";
    /// <summary>
    /// xml:lang carries the language tag of the content.
    /// </summary>
    public const string XamlXmlLang = "xml:lang";

    // FlowDocument
    public const string XamlFlowDocument = "FlowDocument";

    // Blocks
    public const string XamlSection = "Section";
    public const string XamlParagraph = "Paragraph";

    // Inlines
    public const string XamlSpan = "Span";
    public const string XamlRun = "Run";

    // Lists
    public const string XamlList = "List";
    public const string XamlListItem = "ListItem";

    // Tables
    public const string XamlTable = "Table";
    public const string XamlTableColumn = "TableColumn";
    public const string XamlTableRowGroup = "TableRowGroup";
    public const string XamlTableRow = "TableRow";
    public const string XamlTableCell = "TableCell";

    // UI Containers
    public const string XamlInlineUIContainer = "InlineUIContainer";
    /// <summary>
    /// InlineUIContainer and BlockUIContainer host UI elements inside inline and block content
    /// respectively.
    /// </summary>
    public const string XamlBlockUIContainer = "BlockUIContainer";

    // Hyperlinks and breaks
    public const string XamlHyperlink = "Hyperlink";
    public const string XamlLineBreak = "LineBreak";

    // Attributes
    public const string XamlBackground = "Background";
    public const string XamlForeground = "Foreground";
    public const string XamlFontFamily = "FontFamily";
    public const string XamlFontSize = "FontSize";
    public const string XamlFontWeight = "FontWeight";
    public const string XamlFontStyle = "FontStyle";
    public const string XamlMargin = "Margin";
    public const string XamlPadding = "Padding";
    public const string XamlText = "Text";
    /// <summary>
    /// TextDecoration, TextDecorationCollection and Run.TextDecorations are used in the
    /// property-element form, where decorations are nested as child elements instead of written as
    /// an attribute value such as TextDecorations="Underline".
    /// </summary>
    public const string XamlTextDecoration = "TextDecoration";
    public const string XamlTextDecorations = "TextDecorations";
    public const string XamlTextDecorationCollection = "TextDecorationCollection";
    public const string XamlRunTextDecorations = "Run.TextDecorations";
    /// <summary>
    /// Location is the TextDecoration attribute that says where the line is drawn, such as
    /// Underline or Strikethrough.
    /// </summary>
    public const string XamlLocation = "Location";
    public const string XamlTextIndent = "TextIndent";
    public const string XamlTextAlignment = "TextAlignment";
    public const string XamlBorderBrush = "BorderBrush";
    public const string XamlBorderThickness = "BorderThickness";
    /// <summary>
    /// NavigateUri holds a Hyperlink's target and plays the role of href in HTML.
    /// </summary>
    public const string XamlHyperlinkNavigateUri = "NavigateUri";
    /// <summary>
    /// MarkerStyle is set on a List element to choose one of the marker values below.
    /// </summary>
    public const string XamlListMarkerStyle = "MarkerStyle";

    /// <summary>
    /// These are attribute values, as in FontWeight="Bold" or TextDecorations="Strikethrough".
    /// </summary>
    public const string XamlFontWeightBold = "Bold";
    public const string XamlTextDecorationsUnderline = "Underline";
    public const string XamlTextDecorationsStrikethrough = "Strikethrough";
    public const string XamlFontStyleItalic = "Italic";

    // Marker styles
    public const string XamlListMarkerStyleNone = "None";
    /// <summary>
    /// Decimal numbers the list items, Disc draws a filled bullet, and None shows no marker.
    /// </summary>
    public const string XamlListMarkerStyleDecimal = "Decimal";
    public const string XamlListMarkerStyleDisc = "Disc";

    // BlockQuote Colors
    public const string XamlBlockQuoteBorderThickness = "2,0,0,0";
    /// <summary>
    /// The brush is written in #AARRGGBB form; an alpha of FF means fully opaque.
    /// </summary>
    public const string XamlBlockQuoteBorderBrush = "#FFCCCCCC";
    /// <summary>
    /// Thickness strings are ordered left, top, right, bottom, so this pads only the left side by
    /// 16, and the 2,0,0,0 border above is drawn on the left side only.
    /// </summary>
    public const string XamlBlockQuotePadding = "16,0,0,0";
    /// <summary>
    /// A uniform margin of 16 on all four sides sets the quote apart from the blocks around it.
    /// </summary>
    public const string XamlBlockQuoteMargin = "16,16,16,16";

    // TextAlignment / HorizontalAlignment
    public const string XamlAlignmentLeft = "Left";
    public const string XamlAlignmentCenter = "Center";
    public const string XamlAlignmentRight = "Right";
    public const string XamlAlignmentJustify = "Justify";
}
