/*
 * Builds Json.NET settings in which enums are written and read as their names and date-like
 * strings stay strings rather than being parsed to DateTime. A resolver that relaxes required
 * properties can be added on request. Each factory call returns a new settings object, while the
 * Add methods change the object passed in and return it for chaining.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.Infrastructure.Util.Json
{
    public static class NewtonsoftSerializerSettings
    {
        public static JsonSerializerSettings DefaultSettings() 
        {
            return AddDefaults(new JsonSerializerSettings());
        }

        public static JsonSerializerSettings CreateSettings(bool skipRequiredPropertyValidation = false)
        {
            var settings = DefaultSettings();

            // Without the flag, properties marked as always required still make deserialization
            // fail when they are missing.
            if (skipRequiredPropertyValidation)
            {
                AddOptionalPropertiesContractResolver(settings);
            }
            
            return settings;
        }

        public static JsonSerializerSettings AddDefaults(JsonSerializerSettings settings) 
        {
            settings.Converters.Add(new StringEnumConverter());

            // https://stackoverflow.com/questions/10886926/c-sharp-json-net-v-4-5-how-to-set-jsonserializer-to-not-automatically-change-y
            settings.DateParseHandling = DateParseHandling.None;

            return settings;
        }

        public static JsonSerializerSettings AddOptionalPropertiesContractResolver(JsonSerializerSettings settings) 
        {
            settings.ContractResolver = new OptionalPropertiesContractResolver();
            return settings;
        }
    }
}
