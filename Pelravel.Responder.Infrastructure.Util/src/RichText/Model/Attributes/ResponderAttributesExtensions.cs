/*
 * Stores an attribute only when both the key and the value are non-null.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

public static class ResponderAttributesExtensions
{
    /// <summary>
    /// Only add a new attribute to the collection if neither the key and
    /// value are null.
    /// </summary>
    /// <param name="attributes"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void AddNonNullValue(this Dictionary<string, string> attributes, string key, string? value)
    {
        // An existing entry with the same key is overwritten. A null value leaves any existing
        // entry untouched.
        if (key != null && value != null)
            attributes[key] = value;
    }
}
