/*
 * Converts paragraph alignment among HTML text-align values, XAML alignment names and the
 * Responder format, which stores the enum name such as "Center". Left, Right, Center and Justify
 * are the only values carried. Null, blank or unknown input gives null, except in
 * ConvertXamlToResponder, which returns ResponderTextAlignment.Default.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

public static class ResponderTextAlignmentExtensions
{
    public static string? ConvertHtmlToResponder(string? html)
    {
        if (!string.IsNullOrWhiteSpace(html))
        {
            // HTML input is trimmed and lowercased first, so " CENTER " gives "Center". XAML input
            // below is matched exactly.
            return html.Trim().ToLower() switch
            {
                "left" => ResponderTextAlignment.Left.ToString(),
                "right" => ResponderTextAlignment.Right.ToString(),
                "center" => ResponderTextAlignment.Center.ToString(),
                "justify" => ResponderTextAlignment.Justify.ToString(),
                _ => null,
            };
        }
        return null;
    }

    public static string? ConvertXamlToResponderString(string? xaml)
    {
        if (!string.IsNullOrWhiteSpace(xaml))
        {
            // The Responder names equal the XAML names, e.g. "Left" gives "Left", while "left"
            // gives null.
            return xaml switch
            {
                "Left" => ResponderTextAlignment.Left.ToString(),
                "Right" => ResponderTextAlignment.Right.ToString(),
                "Center" => ResponderTextAlignment.Center.ToString(),
                "Justify" => ResponderTextAlignment.Justify.ToString(),
                _ => null,
            };
        }
        return null;
    }

    public static ResponderTextAlignment ConvertXamlToResponder(string? xaml)
    {
        if (!string.IsNullOrWhiteSpace(xaml))
        {
            return xaml switch
            {
                "Left" => ResponderTextAlignment.Left,
                "Right" => ResponderTextAlignment.Right,
                "Center" => ResponderTextAlignment.Center,
                "Justify" => ResponderTextAlignment.Justify,
                _ => ResponderTextAlignment.Default,
            };
        }
        return ResponderTextAlignment.Default;
    }

    public static string? ConvertResponderToXaml(string? alignment)
    {
        // Passes the value through unchanged because the Responder strings are the XAML names.
        // "Default" and unknown text pass through as well.
        return alignment;
    }

    public static string? ConvertResponderToHtml(string? responder)
    {
        if (!string.IsNullOrWhiteSpace(responder))
        {
            // Only the four names map. "Default" gives null, so no HTML alignment is produced.
            return responder switch
            {
                "Left" => "left",
                "Right" => "right",
                "Center" => "center",
                "Justify" => "justify",
                _ => null,
            };
        }
        return null;
    }
}
