/*
 * Translates between seven font size steps, F1 to F7, and their HTML pixel sizes and XAML size
 * strings. Each XAML size is 1.5 times the HTML pixel value, e.g. F3 is 14px in HTML and "21" in
 * XAML. The Responder format stores the step as its enum name string. Only exact table values
 * convert and anything in between gives null, except in ConvertResponderStringToResponder, which
 * falls back to F3. ResponderFontSize.Default is written at F3's size but is never produced when
 * reading.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Converts Responder FontSize RichText attribute value
/// to an associated XAML attribute value and vice versa.
/// </summary>
public static class ResponderFontSizeExtensions
{
    public const int HtmlF1 = 10;
    public const int HtmlF2 = 12;
    public const int HtmlF3 = 14;
    public const int HtmlF4 = 16;
    public const int HtmlF5 = 20;
    public const int HtmlF6 = 24;
    public const int HtmlF7 = 36;
    public const string XamlF1 = "15";
    public const string XamlF2 = "18";
    public const string XamlF3 = "21";
    public const string XamlF4 = "24";
    public const string XamlF5 = "30";
    public const string XamlF6 = "36";
    public const string XamlF7 = "54";

    /// <summary>
    /// Converts an HTML style font size (as pixels,) to a Responder
    /// font size string representation.
    /// </summary>
    /// <param name="fontSize">The HTML font size to convert.</param>
    /// <returns></returns>
    public static string? ConvertHtmlToResponder(string? fontSize)
    {
        // Only the "px" text is stripped. Other units such as "1em" or "12pt", and fractional
        // sizes such as "14.5px", fail the integer parse and give null.
        if (!string.IsNullOrWhiteSpace(fontSize))
        {
            fontSize = fontSize
                .Replace("px", string.Empty);

            if (int.TryParse(fontSize, out int size))
                return ConvertHtmlToResponder(size);
        }
        return null;
    }

    /// <summary>
    /// Converts an HTML style font size (as an integer,) to a
    /// Responder font size string representation.
    /// </summary>
    /// <param name="fontSize">The HTML font size (as an integer,) to convert.</param>
    /// <returns></returns>
    public static string? ConvertHtmlToResponder(int fontSize)
    {
        // Only the seven exact pixel sizes are recognised. For example, 14 gives "F3", while 15
        // gives null rather than the nearest step.
        return fontSize switch
        {
            HtmlF1 => nameof(ResponderFontSize.F1),
            HtmlF2 => nameof(ResponderFontSize.F2),
            HtmlF3 => nameof(ResponderFontSize.F3),
            HtmlF4 => nameof(ResponderFontSize.F4),
            HtmlF5 => nameof(ResponderFontSize.F5),
            HtmlF6 => nameof(ResponderFontSize.F6),
            HtmlF7 => nameof(ResponderFontSize.F7),
            _ => null,
        };
    }

    /// <summary>
    /// Converts a Responder RichText FontSize enum value string to a
    /// ResponderFontSize enum value.
    /// </summary>
    /// <param name="fontSize">The font size string to convert.</param>
    /// <returns></returns>
    public static ResponderFontSize ConvertResponderStringToResponder(string fontSize)
    {
        // Any unrecognised text, including "Default" and lowercase "f3", falls back to F3.
        return fontSize switch
        {
            nameof(ResponderFontSize.F1) => ResponderFontSize.F1,
            nameof(ResponderFontSize.F2) => ResponderFontSize.F2,
            nameof(ResponderFontSize.F3) => ResponderFontSize.F3,
            nameof(ResponderFontSize.F4) => ResponderFontSize.F4,
            nameof(ResponderFontSize.F5) => ResponderFontSize.F5,
            nameof(ResponderFontSize.F6) => ResponderFontSize.F6,
            nameof(ResponderFontSize.F7) => ResponderFontSize.F7,
            _ => ResponderFontSize.F3,
        };
    }

    /// <summary>
    /// Converts a Responder XAML FontSize value into an associated Responder
    /// RichText font size string representation.
    /// </summary>
    /// <param name="fontSize">The XAML font size value to convert.</param>
    /// <returns></returns>
    public static string? ConvertXamlToResponderString(string fontSize)
    {
        // Matching is on the exact string, so "21" gives "F3", but "21.0" or " 21" gives null.
        return fontSize switch
        {
            XamlF1 => nameof(ResponderFontSize.F1),
            XamlF2 => nameof(ResponderFontSize.F2),
            XamlF3 => nameof(ResponderFontSize.F3),
            XamlF4 => nameof(ResponderFontSize.F4),
            XamlF5 => nameof(ResponderFontSize.F5),
            XamlF6 => nameof(ResponderFontSize.F6),
            XamlF7 => nameof(ResponderFontSize.F7),
            _ => null,
        };
    }

    /// <summary>
    /// Converts a Responder RichText font size string representation into
    /// an equivalent XAML style font size representation.
    /// </summary>
    /// <param name="fontSize">The Responder RichText font size string to convert.</param>
    /// <returns></returns>
    public static string? ConvertResponderToXaml(string fontSize)
    {
        // Default is written at F3's size, "21". Unknown names give null, so callers receive no
        // size at all for them.
        return fontSize switch
        {
            nameof(ResponderFontSize.Default) => XamlF3,
            nameof(ResponderFontSize.F1) => XamlF1,
            nameof(ResponderFontSize.F2) => XamlF2,
            nameof(ResponderFontSize.F3) => XamlF3,
            nameof(ResponderFontSize.F4) => XamlF4,
            nameof(ResponderFontSize.F5) => XamlF5,
            nameof(ResponderFontSize.F6) => XamlF6,
            nameof(ResponderFontSize.F7) => XamlF7,
            _ => null,
        };
    }

    /// <summary>
    /// Converts a Responder FontSize string enum value to an HTML
    /// compatible size string enum value.
    /// </summary>
    /// <param name="fontSize">The Responder FontSize string enum value to convert.</param>
    /// <returns></returns>
    public static string? ConvertResponderToHtml(string fontSize)
    {
        // The same table expressed in pixels, e.g. "F5" gives "20px" and "Default" gives "14px".
        return fontSize switch
        {
            nameof(ResponderFontSize.Default) => ConvertHtmlSizeToHtmlPixels(HtmlF3),
            nameof(ResponderFontSize.F1) => ConvertHtmlSizeToHtmlPixels(HtmlF1),
            nameof(ResponderFontSize.F2) => ConvertHtmlSizeToHtmlPixels(HtmlF2),
            nameof(ResponderFontSize.F3) => ConvertHtmlSizeToHtmlPixels(HtmlF3),
            nameof(ResponderFontSize.F4) => ConvertHtmlSizeToHtmlPixels(HtmlF4),
            nameof(ResponderFontSize.F5) => ConvertHtmlSizeToHtmlPixels(HtmlF5),
            nameof(ResponderFontSize.F6) => ConvertHtmlSizeToHtmlPixels(HtmlF6),
            nameof(ResponderFontSize.F7) => ConvertHtmlSizeToHtmlPixels(HtmlF7),
            _ => null,
        };
    }

    /// <summary>
    /// Inserts a pixel syntax after the integer value of the specified string.
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    private static string ConvertHtmlSizeToHtmlPixels(int size)
    {
        // Always appends the unit, e.g. 14 becomes "14px", which is the form
        // ConvertHtmlToResponder(string) strips again.
        return $"{size}{"px"}";
    }
}
