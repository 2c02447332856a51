/*
 * Reads and writes typed values at a path inside a JSON token tree. Each supported type has a
 * matching Load and Save pair, so callers never walk JTokens themselves. Value types load as
 * nullable, which leaves room for a path with no value, and each Save takes the same nullable type
 * so a null can be written back. Collections of strings, raw tokens and arbitrary objects have
 * their own pairs.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Date;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Json
{
    /// <summary>
    /// Fields reach this helper through IFieldContext.PathUtils, and the node LoadValue and
    /// SaveValue methods receive the JToken root that each path is applied to.
    /// </summary>
    public interface IJsonPathUtils
    {
        bool? LoadBoolean(JToken root, string path);
        double? LoadReal(JToken root, string path);
        long? LoadInteger(JToken root, string path);
        DateTime? LoadDateTime(JToken root, string path);
        DateOnly? LoadDate(JToken root, string path);
        YearMonth? LoadYearMonth(JToken root, string path);
        TimeOnly? LoadTime(JToken root, string path);
        DateTimeOffset? LoadTimestamp(JToken root, string path);
        JToken LoadJToken(JToken root, string path);
        string LoadString(JToken root, string path);
        List<string> LoadStrings(JToken root, string path);
        /// <summary>
        /// LoadObject is generic, but SaveObject takes a plain object, so the caller chooses T only
        /// when loading.
        /// </summary>
        T LoadObject<T>(JToken root, string path);

        void SaveBoolean(JToken root, string path, bool? value);
        void SaveReal(JToken root, string path, double? value);
        void SaveInteger(JToken root, string path, long? value);
        void SaveDateTime(JToken root, string path, DateTime? value);
        void SaveDate(JToken root, string path, DateOnly? value);
        void SaveYearMonth(JToken root, string path, YearMonth? value);
        void SaveTime(JToken root, string path, TimeOnly? value);
        void SaveTimestamp(JToken root, string path, DateTimeOffset? value);
        void SaveJToken(JToken root, string path, JToken value);
        void SaveString(JToken root, string path, string value);
        void SaveStrings(JToken root, string path, IEnumerable<string> values);
        void SaveObject(JToken root, string path, object value);
    }
}
