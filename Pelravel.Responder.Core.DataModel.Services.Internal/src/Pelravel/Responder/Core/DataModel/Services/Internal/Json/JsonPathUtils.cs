/*
 * Provides typed reads and writes of values at paths within a JObject, handing path resolution to
 * IJsonPathAccessor. Loads fetch the token and convert it with Value<T> or with a serializer built
 * from the default settings. They return null, logging a warning where the root is not an object
 * or conversion throws. Saves turn the value into a token and pass it to the accessor, ignoring
 * null, so a null never clears an existing entry. Date and time values are written via
 * ToJsonFormattedValue and read back with the formats in DateParsing.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Json;

public class JsonPathUtils : IJsonPathUtils
{
    private readonly ILogger<JsonPathUtils> _logger;
    private readonly IJsonPathAccessor _accessor;
    /// <summary>
    /// Built once per instance and used for both ToObject and FromObject, so objects and timestamps
    /// are read with the same settings they are written with.
    /// </summary>
    private readonly JsonSerializer _serializer = JsonSerializer.Create(NewtonsoftSerializerSettings.DefaultSettings());

    public JsonPathUtils(ILogger<JsonPathUtils> logger, IJsonPathAccessor accessor)
    {
        _logger = logger;
        _accessor = accessor;
    }

    public bool? LoadBoolean(JToken? root, string path)
    {
        return LoadStructAsValue<bool>(root, path);
    }

    public double? LoadReal(JToken? root, string path)
    {
        return LoadStructAsValue<double>(root, path);
    }

    public long? LoadInteger(JToken? root, string path)
    {
        return LoadStructAsValue<long>(root, path);
    }

    public DateTime? LoadDateTime(JToken? root, string path)
    {
        return LoadStructAsValue<DateTime>(root, path);
    }

    /// <summary>
    /// Tries the exact JSON date format first; a string that does not match, such as one with a
    /// time part, is read again as a timestamp and reduced with ToLocalDateOnly. Null when both
    /// fail.
    /// </summary>
    public DateOnly? LoadDate(JToken? root, string path)
    {
        var value = LoadString(root, path);

        if (DateOnly.TryParseExact(value, DateParsing.JsonDateFormat, out var dateOnly))
        {
            return dateOnly;
        }

        return LoadTimestamp(root, path)?.ToLocalDateOnly();
    }

    public YearMonth? LoadYearMonth(JToken? root, string path)
    {
        if (YearMonth.TryParse(LoadString(root, path), out var yearMonth))
        {
            return yearMonth;
        }

        return null;
    }

    public TimeOnly? LoadTime(JToken? root, string path)
    {
        // The offset is stripped before parsing because the exact time format would otherwise
        // reject it.
        if (TimeOnly.TryParseExact(TrimTimezoneOffset(LoadString(root, path)), DateParsing.JsonTimeFormat, out var result))
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Keeps only the text before the first '+', '-' or 'Z', so "10:30:00+02:00" and "10:30:00Z"
    /// both become "10:30:00"; null or blank input yields an empty string, which then fails the
    /// parse.
    /// </summary>
    private static string TrimTimezoneOffset(string? value)
    {
        return string.IsNullOrWhiteSpace(value) ? string.Empty : value.Split('+')[0].Split('-')[0].Split('Z')[0];
    }

    public DateTimeOffset? LoadTimestamp(JToken? root, string path)
    {
        return LoadStructAsObject<DateTimeOffset>(root, path);
    }

    /// <summary>
    /// A non-object root, a missing path or a failed conversion all yield default(T); only the
    /// conversion failure is logged here, the root case being logged by LoadJToken.
    /// </summary>
    public T? LoadObject<T>(JToken? root, string path)
    {
        var jToken = LoadJToken(root, path);

        try
        {
            return jToken != null ? jToken.ToObject<T>(_serializer) : default;
        }
        catch
        {
            _logger.LogWarning("Unable to convert JSON of type {JsonType} at {Path} to {RequiredType}", jToken?.Type, path, typeof(T).Name);
            return default;
        }
    }

    public string? LoadString(JToken? root, string path)
    {
        return LoadObjectAsValue<string>(root, path);
    }

    public List<string>? LoadStrings(JToken? root, string path)
    {
        return LoadObject<List<string>>(root, path);
    }

    /// <summary>
    /// Only object roots can be searched; arrays, plain values and null log a warning and return
    /// null.
    /// </summary>
    public JToken? LoadJToken(JToken? root, string path)
    {
        if (root is JObject jObject)
        {
            return _accessor.Load(jObject, path);
        }

        _logger.LogWarning("Unable to load path {Path} from node of of type {JsonType}", path, root?.Type);
        return default;
    }

    /// <summary>
    /// Value&lt;T&gt; converts the token's underlying value; a missing token gives null, and a
    /// value that cannot be converted throws, which is logged and also gives null.
    /// </summary>
    private T? LoadStructAsValue<T>(JToken? root, string path) where T : struct
    {
        JToken? jToken = null;

        try
        {
            jToken = LoadJToken(root, path);
            return jToken?.Value<T>()!;
        }
        catch
        {
            _logger.LogWarning("Unable to convert JSON of type {JsonType} at {Path} to {RequiredType}", jToken?.Type, path, typeof(T).Name);
            return default;
        }
    }

    /// <summary>
    /// Uses the serializer instead of Value&lt;T&gt;, so its settings decide how the token becomes
    /// a DateTimeOffset.
    /// </summary>
    private T? LoadStructAsObject<T>(JToken? root, string path) where T : struct
    {
        JToken? jToken = null;

        try
        {
            jToken = LoadJToken(root, path);
            return jToken?.ToObject<T>(_serializer);
        }
        catch
        {
            _logger.LogWarning("Unable to convert JSON of type {JsonType} at {Path} to {RequiredType}", jToken?.Type, path, typeof(T).Name);
            return default;
        }
    }

    private T? LoadObjectAsValue<T>(JToken? root, string path) where T : class
    {
        JToken? jToken = null;

        try
        {
            jToken = LoadJToken(root, path);
            return jToken?.Value<T>();
        }
        catch
        {
            _logger.LogWarning("Unable to convert JSON of type {JsonType} at {Path} to {RequiredType}", jToken?.Type, path, typeof(T).Name);
            return default;
        }
    }

    /// <summary>
    /// Null is ignored; anything else is serialized with the shared serializer and stored through
    /// the same route as the other saves.
    /// </summary>
    public void SaveObject(JToken? root, string path, object? value)
    {
        if (value == null)
        {
            return;
        }

        var jToken = JToken.FromObject(value, _serializer);
        SaveValue(root, path, jToken);
    }

    public void SaveBoolean(JToken? root, string path, bool? value)
    {
        SaveValue(root, path, value);
    }

    public void SaveReal(JToken? root, string path, double? value)
    {
        SaveValue(root, path, value);
    }

    public void SaveInteger(JToken? root, string path, long? value)
    {
        SaveValue(root, path, value);
    }

    public void SaveDateTime(JToken? root, string path, DateTime? value)
    {
        SaveValue(root, path, value);
    }

    public void SaveTimestamp(JToken? root, string path, DateTimeOffset? value)
    {
        SaveValue(root, path, value?.ToJsonFormattedValue());
    }

    public void SaveDate(JToken? root, string path, DateOnly? value)
    {
        SaveValue(root, path, value?.ToJsonFormattedValue());
    }

    public void SaveYearMonth(JToken? root, string path, YearMonth? value)
    {
        SaveValue(root, path, value?.ToJsonFormattedValue());
    }

    public void SaveTime(JToken? root, string path, TimeOnly? value)
    {
        SaveValue(root, path, value?.ToJsonFormattedValue());
    }

    public void SaveString(JToken? root, string path, string? value)
    {
        SaveValue(root, path, value);
    }

    public void SaveStrings(JToken? root, string path, IEnumerable<string>? values)
    {
        SaveValue(root, path, values);
    }

    /// <summary>
    /// Writing needs an object root, as loading does; a null value writes nothing and leaves the
    /// path untouched.
    /// </summary>
    public void SaveJToken(JToken? root, string path, JToken? value)
    {
        if (root is not JObject jObject)
        {
            _logger.LogWarning("Unable to save value to path {Path} from node of of type {JsonType}", path, root?.Type);
            return;
        }

        if (value != null)
        {
            _accessor.Save(jObject, path, value);
        }
    }

    private void SaveValue(JToken? root, string path, object? value)
    {
        if (value == null)
        {
            return;
        }

        var jValue = ValueToJson(value);
        SaveJToken(root, path, jValue);
    }

    /// <summary>
    /// Strings are enumerable over their chars, so they are kept out of the array case: a list of
    /// strings becomes a JSON array of strings, while a string becomes a single value, and an
    /// existing token is stored as it is.
    /// </summary>
    private JToken ValueToJson(object value)
    {
        return value switch
        {
            JToken jt => jt,
            System.Collections.IEnumerable c when value is not string => new JArray(c),
            _ => new JValue(value)
        };
    }
}
