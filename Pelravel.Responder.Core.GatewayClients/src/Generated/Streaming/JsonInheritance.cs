/*
 * The discriminator handling the generated streaming models name: JsonInheritance attributes list a
 * base type's subtypes under their "type" keys, and JsonInheritanceConverter reads the key to pick
 * the subtype (handing on to JsonSubTypes; an unknown key gives the base type) and writes it in
 * front of the properties.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
public class JsonInheritanceAttribute : JsonSubtypes.KnownSubTypeAttribute
{
    public JsonInheritanceAttribute(string key, Type type) : base(type, key)
    {
        Key = key;
        Type = type;
    }

    public string Key { get; }

    public Type Type { get; }
}

public class JsonInheritanceConverter : JsonSubtypes
{
    [ThreadStatic]
    private static bool t_isWriting;

    private readonly string _discriminator;

    public JsonInheritanceConverter(string discriminator) : base(discriminator)
    {
        _discriminator = discriminator;
    }

    // Turns itself off for the one nested call that writes the object's own properties.
    public override bool CanWrite
    {
        get
        {
            if (!t_isWriting)
                return true;
            t_isWriting = false;
            return false;
        }
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        JObject jObject;
        t_isWriting = true;
        try
        {
            jObject = JObject.FromObject(value!, serializer);
        }
        finally
        {
            t_isWriting = false;
        }

        var key = value!.GetType().GetCustomAttributes(typeof(JsonInheritanceAttribute), true)
            .Cast<JsonInheritanceAttribute>().FirstOrDefault(a => a.Type == value.GetType())?.Key;
        if (key != null)
        {
            // A key read back into the extension data is written once, in front.
            jObject.Remove(_discriminator);
            jObject.AddFirst(new JProperty(_discriminator, key));
        }
        jObject.WriteTo(writer);
    }
}
