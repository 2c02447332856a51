/*
 * Converts between a XAML paragraph indent in whole units and a Responder level string of the form
 * "pelravel-indent-level-N", at 20 units per level. HTML uses the Responder string unchanged.
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Converts between RichTextBox paragraph indentation and a Responder
/// value for a "Level" attribute which provides indentation in text pages.
/// </summary>
public static class ResponderTextIndentExtensions
{
    public const int IndentStep = 20;

    public static string? ConvertXamlToResponder(string? xaml)
    {
        if (int.TryParse(xaml, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
        {
            // Integer division truncates, e.g. "45" gives level 2. Values below 20, negatives and
            // non-integers such as "20.5" give null.
            var level = result / IndentStep;
            if (level > 0)
                return $"{"pelravel-indent-level-"}{level}";
        }
        return null;
    }

    public static string? ConvertResponderToXaml(string? indent)
    {
        if (indent != null &&
            indent.Contains("pelravel-indent-level-") &&
            int.TryParse(indent.Replace("pelravel-indent-level-", string.Empty), out var result))
        {
            // For example, "pelravel-indent-level-3" gives "60". Text that still contains other
            // characters once the prefix is removed fails the parse and gives null.
            int indentSize = result * IndentStep;
            return indentSize.ToString();
        }
        return null;
    }

    public static string? ConvertHtmlToResponder(string? html)
    {
        return html;
    }

    public static string? ConvertResponderToHtml(string? indent)
    {
        return indent;
    }
}
