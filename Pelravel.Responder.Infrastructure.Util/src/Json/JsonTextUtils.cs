/*
 * Re-renders text as indented JSON when it parses as any JSON token, and returns null when it does
 * not. A second method splits that indented text into lines. Parsing uses the default settings, so
 * date-like strings are kept as strings.
 */
using System;
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Json;

public static class JsonTextUtils
{
  /// <summary>
  /// Returns formatted json if the string is able to be parsed as a JT off a JObject or JSON.
  /// If not, returns null;
  /// </summary>
  /// <returns></returns>
  public static String? TryToFormattedJson(String? jsonString)
  {
    // if this throws exception, then TextValue isn't JSON
    try
    {
      // A null or empty input skips parsing and falls through to return null. Any parsing or
      // formatting exception is caught and also returns null.
      if(!String.IsNullOrEmpty(jsonString))
      {
        // create a parsable JSON object off of it, since we know that it is JSON
        var jsonObj = JsonConvert.DeserializeObject<JToken>(jsonString, NewtonsoftSerializerSettings.DefaultSettings());

        // now render the object, indented
        return jsonObj!.ToString(Formatting.Indented);
      }
    }
    catch
    {
      return null;
    }

    return null;
  }

  /// <summary>
  /// This allows us to return a valid array is the string IS JSON
  /// If not, returns null;
  /// </summary>
  /// <param name="jsonString"></param>
  /// <returns></returns>
  public static String[]? TryToFormattedJsonLines(String? jsonString)
  {
    // The lines come from the formatted text, so invalid, null or empty input gives null rather
    // than an empty array.
    var formattedJson = TryToFormattedJson(jsonString);

    // if this throws exception, then TextValue isn't JSON
    try
    {
      if(!String.IsNullOrEmpty(formattedJson))
      {
        // The text is split on Environment.NewLine.
        return formattedJson.Split(Environment.NewLine, StringSplitOptions.None);
      }
    }
    catch
    {
      return null;
    }

    return null;
  }
}
