/*
 * Holds a narrative field's HTML, XAML and plain text in settable properties, with value equality
 * over all three. FromXaml sets only the XAML, while FromHtml sets all three. IsPopulated looks
 * only at HTML and XAML.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

/// <summary>
/// Stores the submitted value for a narrative field in both raw HTML and XAML that the UI can
/// use.
/// </summary>
public class RichTextValue : IEquatable<RichTextValue>
{
    /// <summary>
    /// Converted HTML equivalent of the narrative.
    /// </summary>
    public string? Html { get; set; }

    /// <summary>
    /// The raw narrative in XAML format, if the XAML version is available.
    /// </summary>
    public string? Xaml { get; set; }

    /// <summary>
    /// The plain text version of the narrative.
    /// </summary>
    public string? PlainText { get; set; }

    /// <summary>
    /// <see langword="true"/> if some narrative has been entered for this field.
    /// </summary>
    public bool IsPopulated()
    {
        bool HasHtml()
        {
            return !string.IsNullOrEmpty(Html);
        }

        bool HasXaml()
        {
            return !string.IsNullOrEmpty(Xaml);
        }

        // Plain text is never consulted, so an instance with only PlainText set counts as empty.
        // Either XAML or HTML being non-empty is enough.
        return HasXaml() || HasHtml();
    }

    /// <summary>
    /// Creates an instance using XAML as the source.
    /// </summary>
    public static RichTextValue FromXaml(string xaml)
    {
        // Html and PlainText stay null, so this instance is populated but unequal to one built by
        // FromHtml from the same XAML.
        return new RichTextValue() {Xaml = xaml};
    }

    /// <summary>
    /// Creates an instance from HTML, XAML and plain text.
    /// </summary>
    public static RichTextValue FromHtml(string html, string xaml, string plainText)
    {
        return new RichTextValue() {Html = html, Xaml = xaml, PlainText = plainText};
    }

    /// <summary>
    /// No == operator is defined for this class, so this is a reference check with null.
    /// </summary>
    public bool Equals(RichTextValue other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return Html == other.Html && Xaml == other.Xaml && PlainText == other.PlainText;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // The runtime types must match exactly, so an instance of a derived type is never equal to
        // a base instance here.
        if (obj.GetType() != this.GetType())
        {
            return false;
        }

        return Equals((RichTextValue) obj);
    }

    /// <summary>
    /// Every property is settable and feeds both the hash and equality. An instance must not be
    /// changed while it sits in a hash set or serves as a dictionary key, or the lookup no longer
    /// finds it.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Html, Xaml, PlainText);
    }
}
