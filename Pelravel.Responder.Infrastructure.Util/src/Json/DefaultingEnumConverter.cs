/*
 * A string-enum JSON converter for one enum type T. When reading fails, for example because the
 * JSON holds a name that T does not define, the enum's default value is returned instead of an
 * exception.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Infrastructure.Util.Json;

public class DefaultingEnumConverter<T> : StringEnumConverter where T : Enum
{
  public override bool CanConvert(Type objectType)
  {
    // Only the exact type T matches here, so Nullable<T> properties are not handled by this
    // converter.
    return objectType == typeof(T);
  }

  public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
  {
    try
    {
      return base.ReadJson(reader, objectType, existingValue, serializer);
    }
    catch(JsonSerializationException)
    {
      // default(T) for an enum is the value with underlying number 0.
      return default(T);
    }
  }
}
