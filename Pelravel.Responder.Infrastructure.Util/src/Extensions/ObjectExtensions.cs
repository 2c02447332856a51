/*
 * Reads and writes public properties by name through reflection, and serializes objects to JSON
 * with Newtonsoft.Json.
 */
using System.Reflection;
using Newtonsoft.Json;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class ObjectExtensions
{
    /// <summary>
    /// Leaves null-valued properties out of ToJsonString output: an object with A = 1 and B = null
    /// becomes {"A":1}.
    /// </summary>
    private static readonly JsonSerializerSettings _deepCopySerializerSettings = new()
    {
        NullValueHandling = NullValueHandling.Ignore
    };

    public static T? GetPropertyValue<T>(this object obj, string property)
    {
        var value = obj.GetType().GetProperty(property)?.GetValue(obj);
        // No conversion takes place. A missing property, a null value, or a boxed int read as long
        // all give default(T).
        if (value is T t)
            return t;
        return default;
    }

    public static void SetPropertyValue(this object obj, string propertyName, object value)
    {
        if (obj == null || string.IsNullOrWhiteSpace(propertyName))
            return;

        PropertyInfo? Property = obj.GetType().GetProperty(propertyName);

        // A missing property is skipped silently, while a value of the wrong type makes SetValue
        // throw.
        Property?.SetValue(obj, value);
    }

    public static string? ToJsonString(this object self)
    {
        if (self == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(self, _deepCopySerializerSettings);
    }
}
