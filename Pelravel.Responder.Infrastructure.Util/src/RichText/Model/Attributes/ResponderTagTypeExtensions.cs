/*
 * Maps inline formatting kinds to the property and value pair used by both the Responder and XAML
 * formats, and to HTML tag names. The Responder and XAML tables are identical, and each puts two
 * kinds on one pair: Bold and Strong both become FontWeight "Bold", and Italic and Emphasis both
 * become FontStyle "Italic". Only the HTML tags keep those pairs apart, so the Responder and XAML
 * forms cannot distinguish them again. Any value outside the six kinds falls back to bold in every
 * table.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Provides Responder RichText/HTML/XAML properties and values.
/// </summary>
public static class ResponderTagTypeExtensions
{
    /// <summary>
    /// Gets the equivalent Responder RichText value to the specified <see cref="ResponderTagType"/>.
    /// </summary>
    /// <param name="type">The <see cref="ResponderTagType"/> to obtain a Responder RichText value for.</param>
    /// <returns></returns>
    public static string ToResponderProperty(this ResponderTagType type)
    {
        // Underline and Strikethrough share the TextDecorations property and differ only in the
        // value that ToResponderValue returns.
        return type switch
        {
            ResponderTagType.Bold => "FontWeight",
            ResponderTagType.Strong => "FontWeight",
            ResponderTagType.Italic => "FontStyle",
            ResponderTagType.Emphasis => "FontStyle",
            ResponderTagType.Underline => "TextDecorations",
            ResponderTagType.Strikethrough => "TextDecorations",
            _ => "FontWeight"
        };
    }

    /// <summary>
    /// Gets the equivalent Responder RichText property value to the specified <see cref="ResponderTagType"/>.
    /// </summary>
    /// <param name="type">The <see cref="ResponderTagType"/> to obtain a Responder RichText value for.</param>
    /// <returns></returns>
    public static string ToResponderValue(this ResponderTagType type)
    {
        return type switch
        {
            ResponderTagType.Bold => "Bold",
            ResponderTagType.Strong => "Bold",
            ResponderTagType.Italic => "Italic",
            ResponderTagType.Emphasis => "Italic",
            ResponderTagType.Underline => "Underline",
            ResponderTagType.Strikethrough => "Strikethrough",
            _ => "Bold"
        };
    }

    /// <summary>
    /// Gets the equivalent XAML value to the specified <see cref="ResponderTagType"/>.
    /// </summary>
    /// <param name="type">The <see cref="ResponderTagType"/> to obtain a XAML value for.</param>
    /// <returns></returns>
    public static string ToXamlProperty(this ResponderTagType type)
    {
        // Returns the same names as ToResponderProperty for every kind, so changing only one of
        // the two tables makes the formats disagree.
        return type switch
        {
            ResponderTagType.Bold => "FontWeight",
            ResponderTagType.Strong => "FontWeight",
            ResponderTagType.Italic => "FontStyle",
            ResponderTagType.Emphasis => "FontStyle",
            ResponderTagType.Underline => "TextDecorations",
            ResponderTagType.Strikethrough => "TextDecorations",
            _ => "FontWeight"
        };
    }

    /// <summary>
    /// Gets the equivalent XAML property value to the specified <see cref="ResponderTagType"/>.
    /// </summary>
    /// <param name="type">The <see cref="ResponderTagType"/> to obtain a XAML property value for.</param>
    /// <returns></returns>
    public static string ToXamlValue(this ResponderTagType type)
    {
        return type switch
        {
            ResponderTagType.Bold => "Bold",
            ResponderTagType.Strong => "Bold",
            ResponderTagType.Italic => "Italic",
            ResponderTagType.Emphasis => "Italic",
            ResponderTagType.Underline => "Underline",
            ResponderTagType.Strikethrough => "Strikethrough",
            _ => "Bold"
        };
    }

    /// <summary>
    /// Gets the equivalent HTML tag to the specified <see cref="ResponderTagType"/>.
    /// </summary>
    /// <param name="type">The <see cref="ResponderTagType"/> to obtain an HTML tag for.</param>
    /// <returns></returns>
    public static string ToHtmlTag(this ResponderTagType type)
    {
        // HTML keeps every kind distinct. For example, Strong gives "strong", Emphasis gives "em"
        // and Strikethrough gives "s".
        return type switch
        {
            ResponderTagType.Bold => "b",
            ResponderTagType.Strong => "strong",
            ResponderTagType.Italic => "i",
            ResponderTagType.Emphasis => "em",
            ResponderTagType.Underline => "u",
            ResponderTagType.Strikethrough => "s",
            _ => "b"
        };
    }
}
