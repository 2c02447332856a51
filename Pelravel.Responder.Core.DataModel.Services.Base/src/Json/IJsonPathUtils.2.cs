using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Json
{
    /// <summary>
    /// Types of the source JSON must match the destination data structure and types.
    /// </summary>
    public interface IJsonPathUtils
    {
        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        bool? LoadBoolean(JToken root, string path);

        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        double? LoadReal(JToken root, string path);

        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        long? LoadInteger(JToken root, string path);

        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        DateTime? LoadDateTime(JToken root, string path);

        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        DateOnly? LoadDate(JToken root, string path);

        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        YearMonth? LoadYearMonth(JToken root, string path);

        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        TimeOnly? LoadTime(JToken root, string path);

        /// <summary>
        /// Load value from the root token. Value must be at the path under root.
        /// </summary>
        /// <returns>Value at path if exists, null otherwise</returns>
        DateTimeOffset? LoadTimestamp(JToken root, string path);

        /// <summary>
        /// Load JToken at path from the root token. If the token does not exist, null is returned.
        /// </summary>
        /// <param name="root">Root token, non-null</param>
        /// <param name="path">Path, non-null</param>
        /// <returns>JToken or null.</returns>
        JToken? LoadJToken(JToken root, string path);

        /// <summary>
        /// Load string from the path.
        /// </summary>
        /// <returns>String if defined, null otherwise.</returns>
        string? LoadString(JToken root, string path);

        /// <summary>
        /// Load strings array from the path.
        /// </summary>
        /// <returns>List of strings.</returns>
        List<string> LoadStrings(JToken root, string path);

        /// <summary>
        /// Load a typed/complex element from path.
        /// </summary>
        /// <typeparam name="T">Type of result.</typeparam>
        T? LoadObject<T>(JToken root, string path);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveBoolean(JToken root, string path, bool? value);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveReal(JToken root, string path, double? value);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveInteger(JToken root, string path, long? value);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveDateTime(JToken root, string path, DateTime? value);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveDate(JToken root, string path, DateOnly? value);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveYearMonth(JToken root, string path, YearMonth? value);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveTime(JToken root, string path, TimeOnly? value);

        /// <summary>
        /// Save a null-able value into the path.
        /// If value is null, any existing value at the path is removed.
        /// </summary>
        void SaveTimestamp(JToken root, string path, DateTimeOffset? value);

        /// <summary>
        /// Save a JToken (immutable object) into the path.
        /// If value does not exist, any existing value is removed.
        /// </summary>
        void SaveJToken(JToken root, string path, JToken? value);

        /// <summary>
        /// Save a string value into the path.
        /// If value is undefined, any existing value at the path is removed.
        /// </summary>
        void SaveString(JToken root, string path, string? value);

        /// <summary>
        /// Save an array of strings into the path.
        /// </summary>
        void SaveStrings(JToken root, string path, IEnumerable<string> values);

        /// <summary>
        /// Save an object at the path.
        /// If value is undefined, any existing value at the path is removed.
        /// </summary>
        void SaveObject(JToken root, string path, object? value);
    }
}
