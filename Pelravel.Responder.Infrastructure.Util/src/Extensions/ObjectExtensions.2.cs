/*
 * Reads and writes public properties by name through reflection, and copies or converts objects by
 * serializing them to JSON and back with Newtonsoft.Json. All JSON helpers share one settings
 * object that leaves null properties out of the text. On deserialization, such properties keep
 * whatever the target type's constructor gives them.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class ObjectExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T? GetPropertyValue<T>(this object obj, string property)
    {
        var value = obj.GetType().GetProperty(property)?.GetValue(obj);
        // A missing property, a null value or a value of another type all give default(T), since
        // no conversion is attempted; an int property read as long gives 0.
        return value is T t ? t : default;
    }

    public static void SetPropertyValue(this object? obj, string? propertyName, object? value)
    {
        if (obj == null || string.IsNullOrWhiteSpace(propertyName))
        {
            return;
        }

        // A property name that does not exist is ignored; SetValue throws when the value's type
        // does not fit or the property has no setter.
        obj.GetType().GetProperty(propertyName)?.SetValue(obj, value);
    }

    private static readonly JsonSerializerSettings _deepCopySerializerSettings = new()
    {
        NullValueHandling = NullValueHandling.Ignore
    };

    public static T? DeepCopyAsJson<T>(this T? self) where T : class
    {
        if (self == null)
        {
            return null;
        }

        // Only what Json.NET serializes is copied, which by default means public properties and
        // fields. The copy is created as the static type T, so a derived instance copied through
        // its base type comes back as the base type.
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(self, _deepCopySerializerSettings), _deepCopySerializerSettings);
    }

    /// <summary>
    /// Deep copy the contents of an object into another class type with the same property names; used to convert between different class types that have the same serialized properties.
    /// </summary>
    /// <typeparam name="T">The target class type to be returned.</typeparam>
    public static T? ConvertViaJson<T>(this object? self) where T : class
    {
        // Convert interface to class by way of JSON serializing and deserializing
        if (self == null)
        {
            return null;
        }

        // Properties are matched by name; ones that T lacks are dropped without error under
        // Json.NET's default missing-member handling.
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(self, _deepCopySerializerSettings), _deepCopySerializerSettings);
    }

    public static string? ToJsonString(this object? self)
    {
        return self == null ? null : JsonConvert.SerializeObject(self, _deepCopySerializerSettings);
    }
}
