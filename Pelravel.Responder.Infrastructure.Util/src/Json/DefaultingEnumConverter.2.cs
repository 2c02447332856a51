using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Pelravel.Responder.Infrastructure.Util.Json
{
    public class DefaultingEnumConverter<T>:StringEnumConverter where T:Enum
    {
        /// <summary>
        /// Attempt to deserialize any unknown enum values to the default value of the enum 
        /// </summary>
        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (Newtonsoft.Json.JsonSerializationException)
            {
                return default(T);
            }
        }

        public override bool CanConvert(System.Type objectType)
        {
            return objectType == typeof(T);
        }
    }
}
