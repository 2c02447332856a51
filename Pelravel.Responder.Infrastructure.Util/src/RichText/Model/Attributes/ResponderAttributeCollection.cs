/*
 * Holds rich-text formatting as a string-to-string dictionary and moves it between HTML
 * attributes, XAML attributes and a flat "Key: Value;" text form. All factories, FromString
 * included, pass their dictionary through the private constructor, which drops Foreground whenever
 * Background is present. Readers pull typed values out with TryGetValue and a converter function.
 * ToString writes the dictionary back in the form that FromString reads.
 */
using HtmlAgilityPack;
using System.Xml;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Represents a collection whose string values are interpreted to
/// obtain their Responder representative value.
/// </summary>
public class ResponderAttributeCollection
{
    /// <summary>
    /// Gets the collection of defined attributes.
    /// </summary>
    public Dictionary<string, string> Attributes { get; }

    /// <summary>
    /// Gets the number of attributes in the collection.
    /// </summary>
    public int Count => Attributes.Count;

    /// <summary>
    /// Constructs an instance of a <see cref="ResponderAttributeCollection"/>
    /// </summary>
    public ResponderAttributeCollection()
    {
        // The public constructor starts empty and does not apply the Background/Foreground rule,
        // so entries added later through Attributes are stored exactly as given.
        Attributes = [];
    }

    /// <summary>
    /// Private instance constructor.
    /// </summary>
    /// <param name="responderAttributes">
    /// The values to associate with the responder attributes dictionary.
    /// </param>
    private ResponderAttributeCollection(Dictionary<string, string> responderAttributes)
    {
        // The collection keeps the caller's dictionary instance, so the removal below also changes
        // the dictionary that was passed in. For example, {Background: x, Foreground: y} ends up
        // as {Background: x}.
        Attributes = responderAttributes;

        // "Background" and "Foreground" are not supported together in Responder RichText.
        if (responderAttributes.ContainsKey("Background"))
            responderAttributes.Remove("Foreground");
    }

    /// <summary>
    /// Clear all defined attributes.
    /// </summary>
    public void Clear() => Attributes.Clear();

    /// <summary>
    /// If a value was found at the specified key, apply the
    /// converter to that value and return the result.
    /// If no value was found, return the default value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key">The key to use for matching against a value in this collection.</param>
    /// <param name="converter">The converter to apply to the value if found.</param>
    /// <param name="defaultValue">The default value to return if no value was found.</param>
    /// <returns>The result of applying the converter when a value was found, otherwise the specified default value.</returns>
    public T? TryGetValue<T>(string key, Func<string, T> converter, T? defaultValue = default)
    {
        // Only the presence of the key matters. The converter runs on whatever string is stored,
        // including an empty one, and any exception it throws reaches the caller. The default is
        // returned without being converted.
        if (Attributes.TryGetValue(key, out string? value))
            return converter.Invoke(value);
        else
            return defaultValue;
    }

    /// <summary>
    /// Tries to produce a Responder attribute dictionary from the specified HTML attribute collection.
    /// </summary>
    /// <param name="attributeCollection">
    /// The attribute collection from which to obtain a Responder attribute collection.
    /// </param>
    /// <returns></returns>
    public static ResponderAttributeCollection FromHtmlAttributes(HtmlAttributeCollection? attributeCollection)
    {
        return new ResponderAttributeCollection(HtmlAttributeConversions.ToResponderAttributes(attributeCollection));
    }

    /// <summary>
    /// Tries to produce a Responder attribute dictionary from the specified XAML attribute collection.
    /// </summary>
    /// <param name="attributeCollection">
    /// The attribute collection from which to obtain a Responder attribute collection.
    /// </param>
    /// <returns></returns>
    public static ResponderAttributeCollection FromXamlAttributes(XmlAttributeCollection? attributeCollection)
    {
        return new ResponderAttributeCollection(XamlAttributeConversions.ToResponderAttributes(attributeCollection));
    }

    /// <summary>
    /// Tries to produce a Responder attribute dictionary from the specified XAML attribute collection.
    /// </summary>
    /// <param name="attributeCollection">
    /// The attribute collection from which to obtain a Responder attribute collection.
    /// </param>
    /// <returns></returns>
    public static ResponderAttributeCollection FromXamlAttributes(IEnumerable<XmlAttribute>? attributeCollection)
    {
        return new ResponderAttributeCollection(XamlAttributeConversions.ToResponderAttributes(attributeCollection));
    }

    /// <summary>
    /// Obtains a collection from the specific string value.
    /// </summary>
    /// <param name="s">The string from which to create the collection.</param>
    /// <returns>An instance based on the specified string value.</returns>
    public static ResponderAttributeCollection FromString(string s)
    {
        var collection = new Dictionary<string, string>();
        // Null or empty input gives an empty collection. Whitespace-only input is split but yields
        // no valid pairs.
        if (!string.IsNullOrEmpty(s))
        {
            // Parse the string and populate the collection
            var pairs = s.Split(';', StringSplitOptions.TrimEntries);
            foreach (var pair in pairs)
            {
                var parts = pair.Split(':', StringSplitOptions.TrimEntries);
                // A pair must split into exactly two parts. Entries without a colon are dropped
                // silently, and so are values that contain a colon themselves, such as a URI with
                // a scheme.
                if (parts.Length == 2)
                {
                    string key = parts[0];
                    string value = parts[1];
                    // Assigning through the indexer means a repeated key keeps its last value
                    // instead of throwing. Keys compare case-sensitively, so "fontsize" and
                    // "FontSize" are separate entries.
                    collection[key] = value;
                }
            }
        }

        return new ResponderAttributeCollection(collection);
    }

    /// <summary>
    /// Obtains the string representation of the collection.
    /// </summary>
    /// <returns>The string representation of the collection.</returns>
    public override string ToString()
    {
        var returnString = new System.Text.StringBuilder();
        foreach (var kvp in Attributes)
        {
            // Each entry is written as "Key: Value;" with no separator between entries, e.g.
            // "FontSize: F3;Foreground: Red;", which FromString splits back. A key or value
            // containing ':' or ';' does not read back the same.
            returnString.Append($"{kvp.Key}: {kvp.Value};");
        }
        return returnString.ToString();
    }
}
