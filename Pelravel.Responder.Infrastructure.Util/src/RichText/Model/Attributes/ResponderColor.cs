/*
 * Represents a color either as a name or as four 8-bit channels, and converts between the hex and
 * rgb() text forms used by XAML, HTML and the Responder format. Parsing enters through FromXaml,
 * FromResponder or FromHtml, which choose a parser by prefix and return null instead of throwing.
 * Those parsers all end in FromArgb, while unrecognised text becomes a named color that carries
 * only Name. On output, a non-blank Name always wins; otherwise XAML and Responder write #AARRGGBB
 * and HTML writes rgb() or rgba(). The two hex layouts place alpha differently, so a hex string
 * must be parsed by the matching method.
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// A system to represent colors for multiple platforms and output targets
/// with easy conversions between target color systems.
/// </summary>
public struct ResponderColor : IEquatable<ResponderColor>
{
    /// <summary>
    /// The color name, when applicable.
    /// </summary>
    public string? Name { get; init; }

    /// <summary>
    /// The color's alpha channel value, from 0 (transparent) to 255 (opaque).
    /// </summary>
    public byte A { get; init; }

    /// <summary>
    /// The color's red channel value, from 0 (black) to 255 (full red.)
    /// </summary>
    public byte R { get; init; }

    /// <summary>
    /// The color's green channel value, from 0 (black) to 255 (full green.)
    /// </summary>
    public byte G { get; init; }

    /// <summary>
    /// The color's blue channel value, from 0 (black) to 255 (full blue.)
    /// </summary>
    public byte B { get; init; }

    /// <summary>
    /// True if the <see cref="Name"/> value is present, otherwise false.
    /// </summary>
    public bool IsNamedColor => !string.IsNullOrWhiteSpace(Name);

    /// <summary>
    /// The hex representation of the color for XAML.
    /// </summary>
    public string XamlHex => $"#{A:X2}{R:X2}{G:X2}{B:X2}";

    /// <summary>
    /// The hex representation of the color for HTML.
    /// </summary>
    public string HtmlHex
    {
        get
        {
            // HTML puts alpha last and omits it when the color is opaque. For A=255, R=16, G=32,
            // B=48 this gives "#102030"; with A=128 it gives "#10203080", while XamlHex gives
            // "#80102030".
            if (A == 255)
                return $"#{R:X2}{G:X2}{B:X2}";
            else
                return $"#{R:X2}{G:X2}{B:X2}{A:X2}";
        }
    }

    /// <summary>
    /// The CSS RGB representation of the color for HTML.
    /// </summary>
    public string HtmlRgb
    {
        get
        {
            // Opaque colors use rgb(). Otherwise alpha is written as A/255, e.g. A=128 gives
            // rgba(16, 32, 48, 0.5019608).
            if (A == 255)
                return $"rgb({R}, {G}, {B})";
            else
                return $"rgba({R}, {G}, {B}, {ConvertAToFloat(A).ToString(CultureInfo.InvariantCulture)})";
        }
    }

    /// <summary>
    /// A color representation for black.
    /// </summary>
    public static ResponderColor Black => ResponderColor.FromRgb(0, 0, 0);

    /// <summary>
    /// A color representation for white.
    /// </summary>
    public static ResponderColor White => ResponderColor.FromRgb(255, 255, 255);

    /// <summary>
    /// A color representation for a transparent color.
    /// </summary>
    public static ResponderColor Transparent => ResponderColor.FromArgb(0, 255, 255, 255);

    #region Instance Factory Methods

    #region XAML

    /// <summary>
    /// Tries to create a color representation from the specified Responder string.
    /// </summary>
    /// <param name="value">The value to convert from..</param>
    /// <returns></returns>
    public static ResponderColor? FromResponder(string? value) => FromNameOrXamlHex(value);

    /// <summary>
    /// Tries to create a color representation from the specified XAML string.
    /// </summary>
    /// <param name="value">The value from which to convert.</param>
    /// <returns></returns>
    public static ResponderColor? FromXaml(string? value) => FromNameOrXamlHex(value);

    #endregion

    #region HTML

    /// <summary>
    /// Tries to create a color representation from the specified HTML string.
    /// </summary>
    /// <param name="value">The value from which to convert.</param>
    /// <returns></returns>
    public static ResponderColor? FromHtml(string? value)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(value) == false)
            {
                // The prefix checks are case-sensitive and run in order. "rgb" also catches
                // "rgba(...)", and "#" selects the RRGGBBAA layout. Anything else becomes a named
                // color with all channels zero, including "RGB(...)" and CSS variable strings such
                // as "var(...)".
                if (value.StartsWith("rgb"))
                    return FromHtmlRgbaText(value);

                if (value.StartsWith("#"))
                    return FromHtmlHex(value);

                return FromName(value);
            }
        }
        catch(Exception ex)
        {
            // Parse failures from the hex and rgb helpers are written to the console and turned
            // into null, the same result as null or whitespace input.
            Console.WriteLine(ex);
        }

        return null;
    }

    /// <summary>
    /// Tries to create a color representation from the specified string.
    /// If the string is a color name, a color represented with the string
    /// is returned. Otherwise, the string is assumed to be a hex value and
    /// converted to the representative color.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static ResponderColor? FromNameOrXamlHex(string? value)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(value) == false)
            {
                // "#" selects the AARRGGBB layout, and any other non-blank text is kept as a name.
                // Failures are caught and turned into null, as in FromHtml.
                if (value.StartsWith("#"))
                    return FromXamlHex(value);

                return FromName(value);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

        return null;
    }

    #endregion

    #region Hex

    /// <summary>
    /// Tries to return a color representation for the specific hex string
    /// in the format of "#RRGGBB" or "#AARRGGBB".
    /// </summary>
    /// <param name="hexString"></param>
    /// <returns></returns>
    public static ResponderColor FromXamlHex(string hexString)
    {
        // Only leading '#' characters are removed. The rest must be hex digits that fit in 32
        // bits, or Convert.ToInt32 throws. FromHtml and FromNameOrXamlHex catch that exception,
        // but direct callers see it.
        hexString = hexString.TrimStart('#');

        // Parse the hex string into a byte
        int hexValue = Convert.ToInt32(hexString, 16);

        // Default alpha value to 255
        byte alpha = 255;
        // Red, green and blue come from the low 24 bits. Eight digits can exceed int.MaxValue, in
        // which case Convert.ToInt32 returns a negative two's-complement value and the masks still
        // isolate each byte. For example, "#80FF0000" gives A=0x80, R=0xFF, G=0, B=0.
        byte red = (byte)((hexValue >> 16) & 0xFF);
        byte green = (byte)((hexValue >> 8) & 0xFF);
        byte blue = (byte)(hexValue & 0xFF);

        // The string length decides whether alpha is read, not the parsed value. "#00FF0000"
        // therefore gives A=0, while "#FF0000" gives A=255.
        if (hexString.Length >= 8)
        {
            // If the hex string has an alpha component, extract it
            alpha = (byte)((hexValue >> 24) & 0xFF);
        }

        return FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Tries to return a color representation for the specific hex string
    /// in the format of "#RRGGBB" or "#RRGGBBAA".
    /// </summary>
    /// <param name="hexString"></param>
    /// <returns></returns>
    public static ResponderColor FromHtmlHex(string hexString)
    {
        hexString = hexString.TrimStart('#');

        // Shorthand forms such as "#RGB" and "#RGBA" repeat each digit.
        if (hexString.Length is 3 or 4)
            hexString = string.Concat(Array.ConvertAll(hexString.ToCharArray(), c => new string(c, 2)));

        // Parse the hex string into a byte
        int hexValue = Convert.ToInt32(hexString, 16);

        byte red, green, blue, alpha;

        // Here alpha is the low byte, so with eight digits every color channel sits 8 bits higher.
        // For example, "#FF000080" gives R=0xFF, G=0, B=0, A=0x80. With six digits, "#FF0000"
        // gives R=0xFF and A=255.
        if (hexString.Length >= 8)
        {
            // If the hex string has an alpha component, extract it
            red = (byte)((hexValue >> 24) & 0xFF);
            green = (byte)((hexValue >> 16) & 0xFF);
            blue = (byte)((hexValue >> 8) & 0xFF);
            alpha = (byte)(hexValue & 0xFF);
        }
        else
        {
            red = (byte)((hexValue >> 16) & 0xFF);
            green = (byte)((hexValue >> 8) & 0xFF);
            blue = (byte)(hexValue & 0xFF);
            alpha = 0xFF; // Default alpha value to 255
        }

        return FromArgb(alpha, red, green, blue);
    }

    #endregion

    #region RGB

    /// <summary>
    /// Tries to return a color representation for the specified html rgb color string.
    /// E.g. "rgb(100, 200, 150, 0.5)".
    /// </summary>
    /// <param name="rgb"></param>
    /// <returns></returns>
    public static ResponderColor FromHtmlRgbaText(string rgb)
    {
        // Removing "rgba" before "rgb" matters, because the reverse order would leave a stray "a"
        // in front of the first component. For example, "rgba(100, 200, 150, 0.5)" becomes the
        // parts "100", "200", "150" and "0.5".
        string[] rgbParts = rgb
            .Replace("rgba", "")
            .Replace("rgb", "")
            .Replace("(", string.Empty)
            .Replace(")", string.Empty)
            .Split(",", StringSplitOptions.TrimEntries);

        // Missing components default to "0" for color and "1" for alpha, so "rgb(100)" gives
        // R=100, G=0, B=0, fully opaque. Any parts beyond four are ignored.
        string r = rgbParts.Length > 0 ? rgbParts[0] : "0";
        string g = rgbParts.Length > 1 ? rgbParts[1] : "0";
        string b = rgbParts.Length > 2 ? rgbParts[2] : "0";
        string a = rgbParts.Length > 3 ? rgbParts[3] : "1";

        return FromHtmlRgbaText(r, g, b, a);
    }

    /// <summary>
    /// Tries to return a color representation for the specified rgb color components.
    /// </summary>
    /// <param name="r">The 0-255 red component.</param>
    /// <param name="g">The 0-255 green component.</param>
    /// <param name="b">The 0-255 blue component.</param>
    /// <param name="a">The 0-1 alpha component.</param>
    /// <returns></returns>
    public static ResponderColor FromHtmlRgbaText(string r, string g, string b, string a)
    {
        // Components that fail to parse fall back to 0 for a color channel and full opacity for
        // alpha instead of throwing.
        return FromArgb(
            ConvertAToByte(a),
            ConvertRgbToByte(r),
            ConvertRgbToByte(g),
            ConvertRgbToByte(b)
        );
    }

    /// <summary>
    /// Tries to return a color representation for the specified rgb values.
    /// </summary>
    /// <param name="r">The 0-255 red component.</param>
    /// <param name="g">The 0-255 green component.</param>
    /// <param name="b">The 0-255 blue component.</param>
    /// <returns></returns>
    public static ResponderColor FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);

    /// <summary>
    /// Tries to return a color representation for the specified argb values.
    /// </summary>
    /// <param name="a">The 0-255 alpha component.</param>
    /// <param name="r">The 0-255 red component.</param>
    /// <param name="g">The 0-255 green component.</param>
    /// <param name="b">The 0-255 blue component.</param>
    /// <returns></returns>
    public static ResponderColor FromArgb(byte a, byte r, byte g, byte b)
        => new ResponderColor { A = a, R = r, G = g, B = b };


    /// <summary>
    /// Tries to return a color representation for a named color value.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static ResponderColor FromName(string name)
        => new ResponderColor { Name = name };

    #region Value Conversions

    private static byte ConvertRgbToByte(string value)
    {
        // Check if the value is a percentage
        if (value.EndsWith("%"))
        {
            var v = value[..^1];
            if (int.TryParse(v, out var percentage))
            {
                // Convert the percentage value to a byte (0-255) representation
                return (byte)(percentage * 255 / 100);
            }
        }
        else if (int.TryParse(value, out var intValue))
        {
            // Value is an ordinary integer (0-255)
            return (byte)intValue;
        }

        return 0; // Default value if the string cannot be parsed
    }

    private static byte ConvertAToByte(string a)
    {
        // Scales the 0–1 float to 0–255 and truncates, e.g. "0.5" gives 127.5 and then 127.
        // Unparsable text counts as 1 and gives 255.
        return (byte)(ConvertAToFloat(a) * 255);
    }

    private static float ConvertAToFloat(byte a)
    {
        // Inverse of ConvertAToByte for output. 127 gives about 0.498, so an alpha of 0.5 that is
        // read and written back comes out as 0.498.
        return a / 255f;
    }

    private static float ConvertAToFloat(string a)
    {
        if (float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
            return f;
        else
            return 1f; // Default alpha value is 100%
    }

    #endregion

    #endregion

    #endregion

    #region Equality

    public bool Equals(ResponderColor other)
    {
        // Name counts too, so two named colors, whose channels are all zero, differ by their names.
        return Name == other.Name && A == other.A && R == other.R && G == other.G && B == other.B;
    }

    public override bool Equals(object? obj)
    {
        if (obj is ResponderColor other)
        {
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Name, A, R, G, B);
    }

    #endregion

    #region Conversion Methods

    /// <summary>
    /// Gets the string representation of the color in the
    /// Responder RichText format.
    /// </summary>
    /// <returns></returns>
    public override string ToString() => ToResponderValue();

    /// <summary>
    /// Converts the value to a Responder RichText format color value.
    /// </summary>
    /// <returns></returns>
    public string ToResponderValue()
    {
        // A name takes precedence over the channels. Otherwise the #AARRGGBB form is written,
        // which FromResponder reads back through FromXamlHex.
        return IsNamedColor
            ? Name!
            : XamlHex;
    }

    /// <summary>
    /// Converts the value to a XAML compliant color value.
    /// </summary>
    /// <returns></returns>
    public string ToXamlValue()
    {
        return IsNamedColor
            ? Name!
            : XamlHex;
    }

    /// <summary>
    /// Converts the value to an HTML compliant color value.
    /// </summary>
    /// <returns></returns>
    public string ToHtmlValue()
    {
        // HTML output uses rgb() or rgba() instead of a hex string. A named color is written back
        // as its name, such as a CSS variable string that FromHtml read.
        return IsNamedColor
            ? Name!
            : HtmlRgb;
    }

    #endregion
}
