/*
 * Collects the HTML tag names, attribute names and CSS style property names and values used when
 * reading or writing HTML rich text. All are lowercase strings compared against node and attribute
 * names. HtmlTextNode holds "#text", the name HtmlAgilityPack gives text nodes, so text can be
 * told apart from elements. Pixel font sizes pair the number with HtmlPx, as in 14px. The indent
 * class prefix is completed by a level number, as in pelravel-indent-level-2.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Shared;
public static class HtmlElements
{
    // Text
    public const string HtmlTextNode = "#text";

    // Block
    public const string HtmlDiv = "div";
    public const string HtmlParagraph = "p";

    // Inline
    public const string HtmlSpan = "span";
    /// <summary>
    /// These tag names mirror the members of ResponderTagType, which keeps b and strong, and i and
    /// em, as separate members.
    /// </summary>
    public const string HtmlBold = "b";
    public const string HtmlItalic = "i";
    public const string HtmlUnderline = "u";
    public const string HtmlStrikethrough = "s";
    public const string HtmlEmphasis = "em";
    public const string HtmlStrong = "strong";

    // Heading
    public const string HtmlHeading1 = "h1";
    public const string HtmlHeading2 = "h2";
    public const string HtmlHeading3 = "h3";
    public const string HtmlHeading4 = "h4";
    public const string HtmlHeading5 = "h5";
    public const string HtmlHeading6 = "h6";

    // List / List Item
    public const string HtmlList = "ul";
    public const string HtmlOrderedList = "ol";
    public const string HtmlListItem = "li";

    // Table / Column / Body / Row / Cell
    public const string HtmlTable = "table";
    /// <summary>
    /// These table parts line up with TableColumn, TableRowGroup, TableRow and TableCell in
    /// XamlElements.
    /// </summary>
    public const string HtmlTableColumn = "col";
    public const string HtmlTableBody = "tbody";
    public const string HtmlTableRow = "tr";
    public const string HtmlTableCell = "td";

    // Blockquote
    public const string HtmlBlockquote = "blockquote";

    // Line break
    public const string HtmlLineBreak = "br";

    // Hyperlink
    public const string HtmlHyperlink = "a";

    // Attributes
    public const string HtmlStyle = "style";
    public const string HtmlClass = "class";
    /// <summary>
    /// The names from color through text-indent are CSS properties that appear inside a style
    /// attribute value, as in color: red; font-size: 14px.
    /// </summary>
    public const string HtmlColor = "color";
    public const string HtmlBackgroundColor = "background-color";
    public const string HtmlFontSize = "font-size";
    public const string HtmlFontFamily = "font-family";
    public const string HtmlTextAlign = "text-align";
    public const string HtmlIndent = "text-indent";
    /// <summary>
    /// href is a plain attribute, read from an a element to get the hyperlink target.
    /// </summary>
    public const string HtmlUrl = "href";

    // Font size
    public const string HtmlPx = "px";

    // Text alignment
    public const string HtmlAlignmentLeft = "left";
    /// <summary>
    /// These lowercase text-align values correspond one to one with the capitalized alignment names
    /// in XamlElements.
    /// </summary>
    public const string HtmlAlignmentCenter = "center";
    public const string HtmlAlignmentRight = "right";
    public const string HtmlAlignmentJustify = "justify";

    // Indentation level (CSS class prefix: pelravel-indent-level-N)
    public const string HtmlClassIndent = "pelravel-indent-level-";
}
