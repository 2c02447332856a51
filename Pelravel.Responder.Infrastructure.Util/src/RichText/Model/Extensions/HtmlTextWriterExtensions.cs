/*
 * Helpers for writing HTML start tags with an HtmlTextWriter. Model attributes already in CSS form
 * are split into one inline style string and one class string, so each tag gets at most a style
 * and a class attribute, and either one is left out when empty.
 */
using System.Web.UI;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

public static class HtmlTextWriterExtensions
{
    public static void WriteBeginTagWithAttribute(
        this HtmlTextWriter htmlWriter,
        string tagName,
        string attributeName,
        string attributeValue)
    {
        htmlWriter.WriteBeginTag(tagName);
        htmlWriter.WriteAttribute(attributeName, attributeValue);
        // WriteBeginTag leaves the tag open for attributes, so the closing bracket is written by
        // hand after them.
        htmlWriter.Write(HtmlTextWriter.TagRightChar);
    }

    public static void WriteBeginTagWithAttributes(
        this HtmlTextWriter htmlWriter,
        string tagName,
        Dictionary<string, string> attributes)
    {
        htmlWriter.WriteBeginTag(tagName);

        var (styleValue, classValue) = GetStyleAndClassValues(attributes);

        WriteAttributeIfNotEmpty(htmlWriter, "style", styleValue);
        WriteAttributeIfNotEmpty(htmlWriter, "class", classValue);

        htmlWriter.Write(HtmlTextWriter.TagRightChar);
    }

    /// <summary>
    /// Every key except text-indent becomes a "name: value" rule joined by ';', while text-indent
    /// values are joined by spaces as class names. For example, color=red, text-indent=x and
    /// font-size=12px give the style "color: red;font-size: 12px" and the class "x".
    /// </summary>
    public static (string StyleValue, string ClassValue) GetStyleAndClassValues(Dictionary<string, string> attributes)
    {
        var styleValue = string.Empty;
        var classValue = string.Empty;

        foreach (var attribute in attributes)
        {
            if (IsClassAttribute(attribute.Key))
            {
                classValue = AppendSeparatorIfNotEmpty(classValue, ' ');
                classValue += attribute.Value;
            }
            else
            {
                styleValue = AppendSeparatorIfNotEmpty(styleValue, ';');
                styleValue += $"{attribute.Key}: {attribute.Value}";
            }
        }

        return (styleValue, classValue); ;
    }

    public static void WriteAttributeIfNotEmpty(this HtmlTextWriter htmlWriter, string name, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            htmlWriter.WriteAttribute(name, value);
        }
    }

    private static string AppendSeparatorIfNotEmpty(string value, char separator)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        return value + separator;
    }

    public static bool IsClassAttribute(string attributeName)
    {
        return attributeName == "text-indent";
    }

    public static void WriteLineBreak(this HtmlTextWriter htmlWriter)
    {
        // Writes the void br tag without a self-closing slash.
        htmlWriter.Write("<br>");
    }
}
