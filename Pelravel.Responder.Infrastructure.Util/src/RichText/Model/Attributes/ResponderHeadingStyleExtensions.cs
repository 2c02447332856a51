/*
 * Converts heading levels H1 to H6 to XAML font-size strings, to XAML border-brush marker colors
 * and to HTML tag names, and reads a heading level back from a XAML font size. IsHeaderBorderBrush
 * tests for the six fixed marker colors. The heading sizes are the same strings as XamlF2 to
 * XamlF7 in the font size table, so ConvertXamlToResponder returns a level for any of them, e.g.
 * "21" gives H5 and is also XamlF3.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Conversions between Responder and XAML HeaderStyle names.
/// </summary>
public static class ResponderHeadingStyleExtensions
{
    public const string XamlH1 = "54";
    public const string XamlH2 = "36";
    public const string XamlH3 = "30";
    public const string XamlH4 = "24";
    public const string XamlH5 = "21";
    public const string XamlH6 = "18";
    /// <summary>
    /// Each marker has zero alpha in the #AARRGGBB layout and differs from the others only in its
    /// last digit, one per heading level.
    /// </summary>
    public const string XamlH1Border = "#00000001";
    public const string XamlH2Border = "#00000002";
    public const string XamlH3Border = "#00000003";
    public const string XamlH4Border = "#00000004";
    public const string XamlH5Border = "#00000005";
    public const string XamlH6Border = "#00000006";

    public static bool IsHeaderBorderBrush(this string? value)
    {
        // Comparison is exact and case-sensitive. Null, any other color, or a marker written in
        // lowercase gives false.
        if (value == XamlH1Border ||
            value == XamlH2Border ||
            value == XamlH3Border ||
            value == XamlH4Border ||
            value == XamlH5Border ||
            value == XamlH6Border)
        {
            return true;
        }
        else
            return false;
    }
    
    public static string? ConvertResponderToXaml(this ResponderHeadingStyle style)
    {
        // Any value other than H1–H6 gives null.
        return style switch
        {
            ResponderHeadingStyle.H1 => XamlH1,
            ResponderHeadingStyle.H2 => XamlH2,
            ResponderHeadingStyle.H3 => XamlH3,
            ResponderHeadingStyle.H4 => XamlH4,
            ResponderHeadingStyle.H5 => XamlH5,
            ResponderHeadingStyle.H6 => XamlH6,
            _ => null,
        };
    }

    public static string? ConvertResponderToXamlBorderBrush(this ResponderHeadingStyle style)
    {
        return style switch
        {
            ResponderHeadingStyle.H1 => XamlH1Border,
            ResponderHeadingStyle.H2 => XamlH2Border,
            ResponderHeadingStyle.H3 => XamlH3Border,
            ResponderHeadingStyle.H4 => XamlH4Border,
            ResponderHeadingStyle.H5 => XamlH5Border,
            ResponderHeadingStyle.H6 => XamlH6Border,
            _ => null,
        };
    }

    public static ResponderHeadingStyle? ConvertXamlToResponder(string fontSize)
    {
        // Only exact strings match. "54" gives H1, while "15" (XamlF1) gives null because no
        // heading uses that size.
        return fontSize switch
        {
            XamlH1 => ResponderHeadingStyle.H1,
            XamlH2 => ResponderHeadingStyle.H2,
            XamlH3 => ResponderHeadingStyle.H3,
            XamlH4 => ResponderHeadingStyle.H4,
            XamlH5 => ResponderHeadingStyle.H5,
            XamlH6 => ResponderHeadingStyle.H6,
            _ => null,
        };
    }

    public static string? ConvertResponderToHtmlTag(this ResponderHeadingStyle style)
    {
        return style switch
        {
            ResponderHeadingStyle.H1 => "h1",
            ResponderHeadingStyle.H2 => "h2",
            ResponderHeadingStyle.H3 => "h3",
            ResponderHeadingStyle.H4 => "h4",
            ResponderHeadingStyle.H5 => "h5",
            ResponderHeadingStyle.H6 => "h6",
            _ => null,
        };
    }
}
