/*
 * Maps the three generic family names used in the Responder format to XAML font family strings and
 * back. Two XAML values are pack URIs into an embedded font resource, and serif is a plain system
 * family name. Matching is exact in both directions, and any unknown value becomes sans-serif, so
 * a custom family does not survive a round trip.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Conversions between Responder and XAML text page paragraph style names.
/// </summary>
public static class ResponderFontFamilyExtensions
{
    public const string XamlFontBaseUri = "pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Resources/Fonts/#";
    public const string XamlSansSerif = "pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Resources/Fonts/#Roboto";
    public const string XamlMonospace = "pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Resources/Fonts/#Roboto Mono";
    public const string XamlSerif = "Times New Roman";
    public const string ResponderSansSerif = "sans-serif";
    public const string ResponderSerif = "serif";
    public const string ResponderMonospace = "monospace";

    /// <summary>
    /// Convert a Responder RichText value to a XAML value.
    /// </summary>
    /// <param name="fontFamily">The Responder RichText value to convert.</param>
    /// <returns></returns>
    public static string ConvertResponderToXaml(string fontFamily)
    {
        // For example, "monospace" gives the monospace pack URI, while "cursive" or an empty
        // string gives the sans-serif URI.
        return fontFamily switch
        {
            ResponderSansSerif => XamlSansSerif,
            ResponderSerif => XamlSerif,
            ResponderMonospace => XamlMonospace,
            _ => XamlSansSerif,
        };
    }

    /// <summary>
    /// Convert a XAML property value to a Responder RichText value.
    /// </summary>
    /// <param name="fontFamily">The XAML value to convert.</param>
    /// <returns></returns>
    public static string ConvertXamlToResponder(string fontFamily)
    {
        // A XAML family must equal the full constant, including the pack URI prefix, to match. A
        // bare family name, such as the part after '#', maps to sans-serif.
        return fontFamily switch
        {
            XamlSansSerif => ResponderSansSerif,
            XamlSerif => ResponderSerif,
            XamlMonospace => ResponderMonospace,
            _ => ResponderSansSerif,
        };
    }
}
