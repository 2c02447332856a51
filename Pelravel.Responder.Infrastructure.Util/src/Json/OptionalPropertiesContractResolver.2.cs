/*
 * Plugs into Json.NET contract resolution and adjusts each property after the default resolver has
 * built it.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Pelravel.Responder.Infrastructure.Util.Json
{
    /// Converts all required properties into optional properties that
    /// are left out when null.
    public class OptionalPropertiesContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            // Only Required.Always is changed, and AllowNull and DisallowNull keep their setting.
            // For changed properties, null values are then skipped when writing and ignored when
            // reading.
            if (property.Required == Required.Always) 
            {
                property.Required = Required.Default;
                property.NullValueHandling = NullValueHandling.Ignore;
            }

            return property;
        }
    }
}
