/*
 * Converts styling attributes between HTML and the model. Incoming HTML style and class attributes
 * are broken into individual CSS-like pairs, and each pair is mapped through the value converters
 * to a model key such as Foreground or FontSize. Outgoing model attributes are mapped back to CSS
 * names. Names with no mapping are dropped in both directions.
 */
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

public static class HtmlAttributeConversions
{
    public static Dictionary<string, string> ToResponderAttributes(this HtmlAttributeCollection attributeCollection)
    {
        var attributes = new Dictionary<string, string>();
        foreach (var attribute in attributeCollection)
        {
            ConvertHtmlToResponderAttribute(attributes, attribute.Name, attribute.Value);
        }
        return attributes;
    }

    public static Dictionary<string, string> ToHtmlAttributes(this ResponderAttributeCollection responderAttributes)
    {
        var attributes = new Dictionary<string, string>();
        foreach (var (key, value) in responderAttributes.Attributes)
        {
            ConvertResponderToHtml(attributes, key, value);
        }
        return attributes;
    }

    /// <summary>
    /// Works like the overload above, but first skips any model key found in excludingKeys.
    /// </summary>
    public static Dictionary<string, string> ToHtmlAttributes(
        this ResponderAttributeCollection responderAttributes,
        IReadOnlySet<string> excludingKeys)
    {
        var attributes = new Dictionary<string, string>();
        foreach (var (key, value) in responderAttributes.Attributes.Where(x => !excludingKeys.Contains(x.Key)))
        {
            ConvertResponderToHtml(attributes, key, value);
        }
        return attributes;
    }

    /// <summary>
    /// Style and class values are expanded into pairs that are fed back into this same method, so a
    /// pair parsed from style is mapped exactly like a top-level attribute of that name. For
    /// example, the style "color: red; font-size: 12px" yields (color, red) and (font-size, 12px),
    /// which become Foreground and FontSize entries.
    /// </summary>
    private static void ConvertHtmlToResponderAttribute(Dictionary<string, string> attributes, string name,
        string value)
    {
        switch (name)
        {
            case "style":
                foreach (var (newName, newValue) in ParseHtmlStyleAttributes(value))
                {
                    ConvertHtmlToResponderAttribute(attributes, newName, newValue);
                }

                break;
            case "class":
                foreach (var (newName, newValue) in ParseHtmlClassAttributes(value))
                {
                    ConvertHtmlToResponderAttribute(attributes, newName, newValue);
                }
                break;
            case "color":
                attributes.AddNonNullValue("Foreground", ResponderColorTokenExtensions.ConvertHtmlToResponder(value));
                break;
            case "background-color":
                attributes.AddNonNullValue("Background", ResponderColorTokenExtensions.ConvertHtmlToResponder(value));
                break;
            case "font-family":
                attributes.AddNonNullValue("FontFamily", value);
                break;
            case "font-size":
                attributes.AddNonNullValue("FontSize", ResponderFontSizeExtensions.ConvertHtmlToResponder(value));
                break;
            case "text-align":
                attributes.AddNonNullValue("TextAlign", ResponderTextAlignmentExtensions.ConvertHtmlToResponder(value));
                break;
            // This case receives both a CSS text-indent taken from style and an indent class name
            // produced by ParseHtmlClassAttributes.
            case "text-indent":
                attributes.AddNonNullValue("TextIndent", ResponderTextIndentExtensions.ConvertHtmlToResponder(value));
                break;
        }
    }

    /// <summary>
    /// The reverse of the mapping above, covering the six known model keys; any other key produces
    /// no HTML entry.
    /// </summary>
    private static void ConvertResponderToHtml(Dictionary<string, string> attributes, string name, string value)
    {
        switch (name)
        {
            case "Foreground":
                attributes.AddNonNullValue("color", ResponderColorTokenExtensions.ConvertResponderToHtml(value));
                break;
            case "Background":
                attributes.AddNonNullValue("background-color", ResponderColorTokenExtensions.ConvertResponderToHtml(value));
                break;
            case "FontFamily":
                attributes.AddNonNullValue("font-family", value);
                break;
            case "FontSize":
                attributes.AddNonNullValue("font-size", ResponderFontSizeExtensions.ConvertResponderToHtml(value));
                break;
            case "TextAlign":
                attributes.AddNonNullValue("text-align", ResponderTextAlignmentExtensions.ConvertResponderToHtml(value));
                break;
            case "TextIndent":
                attributes.AddNonNullValue("text-indent", ResponderTextIndentExtensions.ConvertResponderToHtml(value));
                break;
        }
    }

    private static IEnumerable<(string, string)> ParseHtmlStyleAttributes(string styleValue)
    {
        // The split drops empty rules left by a trailing or doubled ';'.
        var rules = styleValue.Split(';', StringSplitOptions.RemoveEmptyEntries);
        foreach (var rule in rules)
        {
            var parts = rule.Split(':');
            // A rule that does not split into exactly two parts is skipped; for example, "a:b:c"
            // gives three parts and a rule without a colon gives one.
            if (parts.Length == 2)
            {
                var name = parts[0].Trim();
                var value = parts[1].Trim();
                yield return (name, value);
            }
        }
    }

    private static IEnumerable<(string, string)> ParseHtmlClassAttributes(string classValue)
    {
        var classes = classValue.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        foreach (var className in classes)
        {
            // Only classes with the pelravel-indent-level- prefix are kept, and the whole class
            // name is passed on as the text-indent value for the indent converter.
            if (className.StartsWith("pelravel-indent-level-"))
            {
                yield return ("text-indent", className);
            }
        }
    }
}
