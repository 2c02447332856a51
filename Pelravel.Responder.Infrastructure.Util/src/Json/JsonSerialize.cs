/*
 * Serializes and deserializes JSON through Newtonsoft.Json with one of two shared settings
 * objects, both built once from NewtonsoftSerializerSettings. Passing
 * skipRequiredPropertyValidation selects the settings with OptionalPropertiesContractResolver,
 * which relaxes Required rules. The string overloads use JsonConvert directly, and the JToken
 * overloads create a JsonSerializer from the same settings on each call.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Json;

namespace Pelravel.Responder.Infrastructure.Util.Json;

public static class JsonSerialize
{
  /// <summary>
  /// Both settings objects are built once per process and shared by every call, so changing them
  /// here affects all callers.
  /// </summary>
  private static readonly JsonSerializerSettings s_defaultSettings = NewtonsoftSerializerSettings.DefaultSettings();
  
  private static readonly JsonSerializerSettings s_skipRequiredPropertyValidationSettings =
    NewtonsoftSerializerSettings.CreateSettings(skipRequiredPropertyValidation: true);

  public static T? DeserializeObject<T>(String jsonString, bool skipRequiredPropertyValidation = false)
  {
    var jsonSerializerSettings = GetSettings(skipRequiredPropertyValidation);

    return JsonConvert.DeserializeObject<T>(jsonString, jsonSerializerSettings);
  }

  public static T? DeserializeObject<T>(JToken jToken, bool skipRequiredPropertyValidation = false)
  {
    var serializer = GetSerializer(skipRequiredPropertyValidation);

    return jToken.ToObject<T>(serializer);
  }

  public static String SerializeObjectToString(Object value, bool skipRequiredPropertyValidation = false)
  {
    var jsonSerializerSettings = GetSettings(skipRequiredPropertyValidation);

    return JsonConvert.SerializeObject(value, jsonSerializerSettings);
  }

  public static JToken SerializeObjectToJToken(Object value, bool skipRequiredPropertyValidation = false)
  {
    var serializer = GetSerializer(skipRequiredPropertyValidation);

    return JToken.FromObject(value, serializer);
  }

  // private helpers

  private static JsonSerializer GetSerializer(bool skipRequiredPropertyValidation)
  {
    var settings = GetSettings(skipRequiredPropertyValidation);

    // A new serializer is created on every call from the cached settings.
    return JsonSerializer.Create(settings);
  }

  private static JsonSerializerSettings GetSettings(bool skipRequiredPropertyValidation)
  {
    // The flag is the only thing that chooses between the two settings objects.
    if (!skipRequiredPropertyValidation)
      return s_defaultSettings;

    return s_skipRequiredPropertyValidationSettings;
  }
}
