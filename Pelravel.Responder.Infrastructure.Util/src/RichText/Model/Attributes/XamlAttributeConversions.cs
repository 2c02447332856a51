/*
 * Converts styling attributes between editor XAML and the model. Colors, font family, font size,
 * alignment and indent go through the value converters; border, padding and the font weight, style
 * and decoration values are spelled the same in both forms and are copied as they are. When a
 * Background is written, the Foreground is derived from it so the text stays readable. Names with
 * no mapping are dropped in both directions.
 */
using System.Xml;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Both public directions build a new dictionary on each call, so no state is shared between
/// conversions.
/// </summary>
public static class XamlAttributeConversions
{
    /// <summary>
    /// Names in this set keep their value unchanged in both directions. The set is checked only as
    /// the last case of each switch, after every named case.
    /// </summary>
    private static readonly HashSet<string> s_sameInBothForms =
        ["BorderBrush", "BorderThickness", "Padding", "FontWeight", "FontStyle", "TextDecorations"];

    public static Dictionary<string, string> ToResponderAttributes(XmlAttributeCollection? attributeCollection)
    {
        // A null collection is passed on as null, which the overload below treats as empty, giving
        // an empty dictionary.
        return ToResponderAttributes(attributeCollection?.OfType<XmlAttribute>());
    }

    public static Dictionary<string, string> ToResponderAttributes(IEnumerable<XmlAttribute>? attributeCollection)
    {
        var attributes = new Dictionary<string, string>();
        // Each attribute goes to the converter with the one result dictionary; a name matching no
        // case adds nothing.
        foreach (var attribute in attributeCollection ?? [])
        {
            ConvertXamlToResponderAttribute(attributes, attribute.Name, attribute.Value);
        }
        return attributes;
    }

    public static Dictionary<string, string> ToXamlAttributes(this ResponderAttributeCollection responderAttributes, bool lightMode)
    {
        var attributes = new Dictionary<string, string>();
        // A Background entry also writes Foreground, so two entries can target the Foreground key.
        // The result then depends on enumeration order and on how AddNonNullValue treats an
        // existing key.
        foreach (var (key, value) in responderAttributes.Attributes)
        {
            ConvertResponderToXamlAttribute(attributes, key, value, lightMode);
        }
        return attributes;
    }

    private static void ConvertXamlToResponderAttribute(Dictionary<string, string> attributes, string name, string value)
    {
        switch (name)
        {
            case "Foreground":
            case "Background":
                // Colours share one converter for both names, and no light or dark mode is
                // involved when reading XAML.
                attributes.AddNonNullValue(name, ResponderColorTokenExtensions.ConvertXamlToResponder(value));
                break;
            case "FontFamily":
                attributes.AddNonNullValue(name, ResponderFontFamilyExtensions.ConvertXamlToResponder(value));
                break;
            case "FontSize":
                attributes.AddNonNullValue(name, ResponderFontSizeExtensions.ConvertXamlToResponderString(value));
                break;
            case "TextAlignment":
                // The XAML name TextAlignment is stored under the model name TextAlign; the
                // TextAlign case below maps it back.
                attributes.AddNonNullValue("TextAlign", ResponderTextAlignmentExtensions.ConvertXamlToResponderString(value));
                break;
            case "TextIndent":
                attributes.AddNonNullValue(name, ResponderTextIndentExtensions.ConvertXamlToResponder(value));
                break;
            // A discard pattern with a guard lets the set lookup sit inside the switch as its
            // final case.
            case var _ when s_sameInBothForms.Contains(name):
                attributes.AddNonNullValue(name, value);
                break;
        }
    }

    private static void ConvertResponderToXamlAttribute(Dictionary<string, string> attributes, string name, string value, bool lightMode)
    {
        switch (name)
        {
            case "Foreground":
                // lightMode affects only the two colour cases; every other attribute converts the
                // same in both modes.
                attributes.AddNonNullValue(name, ResponderColorTokenExtensions.ConvertResponderToXaml(value, lightMode));
                break;
            case "Background":
                attributes.AddNonNullValue(name, ResponderColorTokenExtensions.ConvertResponderToXaml(value, lightMode));
                // The Foreground value is derived from the background token and lightMode, not
                // from any Foreground entry in the model.
                attributes.AddNonNullValue("Foreground", ResponderColorTokenExtensions.ConvertResponderBackgroundToXamlForeground(value, lightMode));
                break;
            case "FontFamily":
                attributes.AddNonNullValue(name, ResponderFontFamilyExtensions.ConvertResponderToXaml(value));
                break;
            case "FontSize":
                attributes.AddNonNullValue(name, ResponderFontSizeExtensions.ConvertResponderToXaml(value));
                break;
            case "TextAlign":
                attributes.AddNonNullValue("TextAlignment", ResponderTextAlignmentExtensions.ConvertResponderToXaml(value));
                break;
            case "TextIndent":
                attributes.AddNonNullValue(name, ResponderTextIndentExtensions.ConvertResponderToXaml(value));
                break;
            case var _ when s_sameInBothForms.Contains(name):
                attributes.AddNonNullValue(name, value);
                break;
        }
    }
}
