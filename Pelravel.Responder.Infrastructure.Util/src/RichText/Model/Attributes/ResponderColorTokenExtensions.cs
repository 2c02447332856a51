/*
 * Maps six theme color tokens, stored in the Responder format as CSS variable strings, to fixed
 * XAML hex colors for a light or dark scheme, and maps them back. Text colors and backgrounds are
 * handled separately: for a background, the method returns a readable foreground color rather than
 * the background itself. Matching uses exact, case-sensitive strings, and any unknown value falls
 * back to the default token or its XAML colors. HTML and Responder values are the same strings, so
 * those two conversions return their input.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Converts color token strings between Responder RichText strings
/// and XAML strings.
/// </summary>
public static class ResponderColorTokenExtensions
{
    public const string XamlDefaultLight = "#E6000000";
    public const string XamlDefaultDark = "#FFFFFFFF";
    public const string XamlGoldLight = "#FFFCB400";
    public const string XamlGoldDark = "#FFFFD469";
    public const string XamlRedLight = "#FFD0021B";
    public const string XamlRedDark = "#FFFF4D4D";
    public const string XamlGreenLight = "#FF099A49";
    public const string XamlGreenDark = "#FF5FBD89";
    public const string XamlBlueLight = "#FF00A5E5";
    public const string XamlBlueDark = "#FF00CAFF";
    public const string XamlPurpleLight = "#FF662D91";
    public const string XamlPurpleDark = "#FF8F66AF";
    public const string XamlDarkForegroundLight = "#E6000000";
    public const string XamlDarkForegroundDark = "#E6000000";
    public const string XamlInverseForegroundLight = "#FFFFFFFF";
    public const string XamlInverseForegroundDark = "#E6000000";
    public const string HtmlDefault = "var(--pelravel-text-primary)";
    public const string HtmlGold = "var(--pelravel-accent-med-gold)";
    public const string HtmlRed = "var(--pelravel-accent-error)";
    public const string HtmlGreen = "var(--pelravel-accent-success)";
    public const string HtmlBlue = "var(--pelravel-accent-light-blue)";
    public const string HtmlPurple = "var(--pelravel-accent-med-purple)";


    /// <summary>
    /// Converts a Responder RichText color value to the associated XAML color value.
    /// </summary>
    /// <param name="color">The Responder RichText color value.</param>
    /// <param name="isLightMode">True for the light color scheme, else false for the Dark scheme.</param>
    /// <returns></returns>
    public static string ConvertResponderToXaml(string color, bool isLightMode)
    {
        // For example, HtmlRed with isLightMode false gives "#FFFF4D4D". A hex or named color that
        // is not in the table gives the scheme's default text color, so custom colors are not
        // kept.
        return color switch
        {
            HtmlDefault => isLightMode ? XamlDefaultLight : XamlDefaultDark,
            HtmlGold => isLightMode ? XamlGoldLight : XamlGoldDark,
            HtmlRed => isLightMode ? XamlRedLight : XamlRedDark,
            HtmlGreen => isLightMode ? XamlGreenLight : XamlGreenDark,
            HtmlBlue => isLightMode ? XamlBlueLight : XamlBlueDark,
            HtmlPurple => isLightMode ? XamlPurpleLight : XamlPurpleDark,
            _ => isLightMode ? XamlDefaultLight : XamlDefaultDark,
        };
    }

    /// <summary>
    /// Gets the correct Foreground color value for the specified background value.
    /// </summary>
    /// <param name="background"></param>
    /// <param name="isLightMode"></param>
    /// <returns></returns>
    public static string ConvertResponderBackgroundToXamlForeground(string background, bool isLightMode)
    {
        // Gold and blue backgrounds get XamlDarkForegroundDark in both schemes; the other tokens
        // get the inverse foreground in light mode. Several constants share a value:
        // XamlDefaultLight, both XamlDarkForeground values and XamlInverseForegroundDark are all
        // "#E6000000", and XamlInverseForegroundLight equals XamlDefaultDark.
        return background switch
        {
            HtmlDefault => isLightMode ? XamlInverseForegroundLight : XamlDarkForegroundDark,
            HtmlGold => XamlDarkForegroundDark,
            HtmlRed => isLightMode ? XamlInverseForegroundLight : XamlDarkForegroundDark,
            HtmlGreen => isLightMode ? XamlInverseForegroundLight : XamlDarkForegroundDark,
            HtmlBlue => XamlDarkForegroundDark,
            HtmlPurple => isLightMode ? XamlInverseForegroundLight : XamlDarkForegroundDark,
            _ => isLightMode ? XamlInverseForegroundLight : XamlInverseForegroundDark,
        };
    }

    /// <summary>
    /// Converts a XAML color value to the associated Responder RichText color value.
    /// </summary>
    /// <param name="color">The XAML color value.</param>
    /// <returns></returns>
    public static string ConvertXamlToResponder(string color)
    {
        // Both the light and dark constants are listed, so either scheme's color maps back to the
        // same token. The foreground colors produced above reuse the default values and so read
        // back as HtmlDefault. Comparison is exact: lowercase hex such as "#ffd0021b" falls to the
        // default, while ResponderColor.XamlHex writes uppercase and matches.
        return color switch
        {
            XamlDefaultLight or 
            XamlDefaultDark => HtmlDefault,
            XamlGoldLight or 
            XamlGoldDark => HtmlGold,
            XamlRedLight or 
            XamlRedDark => HtmlRed,
            XamlGreenDark or 
            XamlGreenLight => HtmlGreen,
            XamlBlueLight or 
            XamlBlueDark => HtmlBlue,
            XamlPurpleLight or 
            XamlPurpleDark => HtmlPurple,
            _ => HtmlDefault,
        };
    }

    /// <summary>
    /// Responder color tokens are already the HTML CSS variable strings, so neither direction
    /// changes the value.
    /// </summary>
    public static string ConvertResponderToHtml(string color)
    {
        return color;
    }

    public static string ConvertHtmlToResponder(string color)
    {
        return color;
    }
}
