/*
 * Reads and writes values inside a Newtonsoft JObject by path. Reads pass the path to SelectToken,
 * so JSONPath syntax applies there. Writes split the path on '.' and walk it one segment at a
 * time, creating missing objects and arrays on the way, where a segment such as name[n] addresses
 * element n of the array under name. The last segment either replaces the value or, when the value
 * is an object, merges into what is already there.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Json;

public class JsonPathAccessor : IJsonPathAccessor
{
    private ILogger<JsonPathAccessor> _logger;

    public JsonPathAccessor(ILogger<JsonPathAccessor> logger)
    {
        _logger = logger;
    }

    public JToken? Load(JObject root, string path)
    {
        if (path == null!)
        {
            _logger.LogWarning("Attempting to load from null JsonPath");
            return default;
        }

        // SelectToken returns null when nothing matches the path.
        return root.SelectToken(path);
    }

    public void Save(JObject root, string path, JToken value)
    {
        if (path == null!)
        {
            _logger.LogWarning("Attempting to save to null JsonPath");
            return;
        }

        // Splitting is literal, so dots inside brackets or quoted names are not recognised;
        // "$.a.b[2].c" becomes "$", "a", "b[2]", "c".
        var pathParts = path.Split('.').ToList();
        SaveValue(root, pathParts, value);
    }

    /// <summary>
    /// Consumes one part per call. Example "$.a.b[2].c": "$" is skipped, root.a is fetched or
    /// created, b becomes an array padded with empty objects through index 2, and c is written into
    /// that element.
    /// </summary>
    private void SaveValue(JObject root, List<string> pathParts, JToken value)
    {
        switch (pathParts.Count)
        {
            case >= 2:
                {
                    var pathPart = pathParts[0];

                    switch (pathPart)
                    {
                        case "$":
                            {
                                var remainingPathParts = pathParts.Slice(1, pathParts.Count - 1);
                                SaveValue(root, remainingPathParts, value);
                                break;
                            }
                        default:
                            {
                                var remainingPathParts = pathParts.Slice(1, pathParts.Count - 1);

                                var newParent = GetOrCreateObject(root, pathPart);
                                SaveValue(newParent!, remainingPathParts, value);
                                break;
                            }
                    }

                    break;
                }
            case 1:
                {
                    switch (pathParts[0])
                    {
                        case "$":
                            // A bare "$" path merges the value into the root instead of replacing
                            // it.
                            root.Merge(value);
                            break;
                        default:
                            AddOrMergeValue(root, pathParts[0], value);
                            break;
                    }

                    break;
                }
            default:
                // Reached only with an empty part list; nothing is written.
                _logger.LogWarning("Unable to save value of type {Type} at path {Path}", value?.GetType(), string.Join(".", pathParts));
                break;
        }
    }

    /// <summary>
    /// An object value is merged, so properties already present but absent from the value survive;
    /// any other token replaces what was there.
    /// </summary>
    private void AddOrMergeValue(JObject parent, string pathPart, JToken value)
    {
        if (value is JObject)
        {
            var obj = GetOrCreateObject(parent, pathPart);
            obj!.Merge(value);
        }
        else
        {
            AddValue(parent, pathPart, value);
        }
    }

    private void AddValue(JObject parent, string pathPart, JToken value)
    {
        if (IsArrayItemComponent(pathPart, out var arrayName, out var index))
        {
            var array = GetOrCreateArray(parent, arrayName);
            AddValue(array, index, value);
        }
        else
        {
            parent[pathPart] = value;
        }
    }

    /// <summary>
    /// A non-object found under pathPart, such as a string, is replaced by a new empty object,
    /// which discards the old value.
    /// </summary>
    public JObject? GetOrCreateObject(JToken parent, string pathPart)
    {
        if (IsArrayItemComponent(pathPart, out var arrayName, out var index))
        {
            var array = GetOrCreateArray(parent, arrayName);
            return GetOrCreateObject(array, index);
        }

        var obj = parent[pathPart] as JObject;

        if (obj != null)
        {
            return obj;
        }

        var newObject = new JObject();
        parent[pathPart] = newObject;
        return newObject;
    }

    /// <summary>
    /// Pads with empty objects through the requested index, so a two-element array asked for index
    /// 4 gains three objects.
    /// </summary>
    private JObject? GetOrCreateObject(JArray array, int index)
    {
        for (var i = array.Count; i <= index; i++)
        {
            array.Add(new JObject());
        }

        if (array[index] is JObject obj)
        {
            return obj;
        }

        var newObject = new JObject();
        array[index] = newObject;
        return newObject;
    }

    /// <summary>
    /// Gaps are filled with JSON nulls here, not objects: a one-element array written at index 3
    /// gets nulls at 1 and 2 and the token appended at 3.
    /// </summary>
    private void AddValue(JArray array, int index, JToken token)
    {
        if (array.Count <= index)
        {
            for (var i = array.Count; i < index; i++)
            {
                array.Add(JValue.CreateNull());
            }

            array.Add(token);
        }
        else
        {
            array[index] = token;
        }
    }

    private JArray GetOrCreateArray(JToken parent, string arrayName)
    {
        var jArray = parent[arrayName] as JArray;

        if (jArray == null)
        {
            jArray = new JArray();
            parent[arrayName] = jArray;
        }

        return jArray;
    }

    /// <summary>
    /// Recognises one trailing index, e.g. "items[2]" gives "items" and 2. A part that starts with
    /// '[' or has non-integer bracket content, like "a[0][1]", returns false and is used as a plain
    /// property name.
    /// </summary>
    private bool IsArrayItemComponent(string pathPart, out string arrayName, out int index)
    {
        arrayName = null!;
        index = -1;

        if (pathPart.EndsWith("]"))
        {
            var startBracket = pathPart.IndexOf('[');

            if (startBracket > 0)
            {
                arrayName = pathPart.Substring(0, startBracket);

                if (int.TryParse(pathPart.Substring(startBracket + 1, pathPart.Length - startBracket - 2), out index))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
