/*
 * Serializes and deserializes with Json.NET through two settings objects that are built once and
 * shared by every call. One holds the defaults, and the other adds a resolver that turns
 * always-required properties into optional ones. Each method takes the
 * skipRequiredPropertyValidation flag and picks its settings through GetSettings. String methods
 * pass those settings to JsonConvert, while JToken methods wrap them in a JsonSerializer.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Json
{
    public static class JsonSerialize
    {
        private static readonly JsonSerializerSettings s_defaultSettings = NewtonsoftSerializerSettings.DefaultSettings();
        private static readonly JsonSerializerSettings s_skipRequiredPropertyValidationSettings = NewtonsoftSerializerSettings.CreateSettings(true);

        public static T? DeserializeObject<T>(string jsonString, bool skipRequiredPropertyValidation = false)
        {
            var settings = GetSettings(skipRequiredPropertyValidation);
            return JsonConvert.DeserializeObject<T>(jsonString, settings);
        }

        public static T? DeserializeObject<T>(JToken jToken, bool skipRequiredPropertyValidation = false)
        {
            var serializer = GetSerializer(skipRequiredPropertyValidation);
            return jToken.ToObject<T>(serializer);
        }

        public static string SerializeObjectToString(object? value, bool skipRequiredPropertyValidation = false)
        {
            var settings = GetSettings(skipRequiredPropertyValidation);
            return JsonConvert.SerializeObject(value, settings);
        }

        public static JToken? SerializeObjectToJToken(object? value, bool skipRequiredPropertyValidation = false)
        {
            var serializer = GetSerializer(skipRequiredPropertyValidation);
            return JToken.FromObject(value, serializer);
        }

        private static JsonSerializer GetSerializer(bool skipRequiredPropertyValidation)
        {
            // A new JsonSerializer is created on each call from the shared settings, so JToken
            // conversions behave like string conversions given the same flag.
            return JsonSerializer.Create(GetSettings(skipRequiredPropertyValidation));
        }

        private static JsonSerializerSettings GetSettings(bool skipRequiredPropertyValidation)
        {
            return skipRequiredPropertyValidation == true ? s_skipRequiredPropertyValidationSettings : s_defaultSettings;
        }
    }
}
