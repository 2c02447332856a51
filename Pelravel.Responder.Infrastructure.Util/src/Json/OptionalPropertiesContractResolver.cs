/*
 * A contract resolver that turns every property marked with any Required level back into an
 * optional property. Missing members then do not fail deserialization, and null values are left
 * out when serializing.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Pelravel.Responder.Infrastructure.Util.Json;

public class OptionalPropertiesContractResolver : DefaultContractResolver
{
  protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
  {
    var property = base.CreateProperty(member, memberSerialization);

    // Only properties that had a Required setting are changed, and those also have
    // NullValueHandling set to Ignore. Properties already at Default keep their own null handling.
    if (property.Required != Required.Default)
    {
      property.Required = Required.Default;
      property.NullValueHandling = NullValueHandling.Ignore;
    }

    return property;
  }
}
