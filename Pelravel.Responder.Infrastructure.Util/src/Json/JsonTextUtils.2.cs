/*
 * Pretty-prints JSON text for display, returning null instead of throwing when the input is null,
 * empty or not valid JSON.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Json
{
    public static class JsonTextUtils
    {
        public static string? TryToFormattedJson(string? jsonString)
        {
            try
            {
                if (!string.IsNullOrEmpty(jsonString))
                {
                    return JToken.Parse(jsonString).ToString(Formatting.Indented);
                }
            }
            catch { } // Don't care to throw

            return null;
        }

        public static string[]? TryToFormattedJsonLines(string? jsonString)
        {
            var formattedJson = TryToFormattedJson(jsonString);

            try
            {
                if (!string.IsNullOrEmpty(formattedJson))
                {
                    // Splits on the platform line break, so input {"a":1} gives three lines: the
                    // opening brace, the indented property and the closing brace.
                    return formattedJson.Split(Environment.NewLine);
                }
            }
            catch { } // Don't care to throw

            return null;
        }
    }
}
