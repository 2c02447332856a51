/*
 * Holds a named list of codes and finds codes by property value through per-property dictionaries.
 * These are built lazily, once, and cached separately for exact and lowercased keys. Lookups try
 * an exact match before a case-insensitive one, and the loading fallbacks try id, code,
 * description and display value in turn. Where codes share a key, a valid code wins over an
 * invalid one. Cached dictionaries ignore later edits to Codes until ClearCache runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Pelravel.Responder.Infrastructure.Util;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable
{
    public class CodeTable
    {
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("codes", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public ICollection<Code> Codes { get; set; } = new List<Code>();

        [JsonProperty("dependentCodeTable", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string DependentCodeTable { get; set; }

        [JsonProperty("displayExpression", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string DisplayExpression { get; set; }

        public Code GetCodeById(string value)
        {
            return GetCode(Code.IdPropertyName, value);
        }

        /// <summary>
        /// A miss on the given property can still find the code by id, code, description or display
        /// value.
        /// </summary>
        public Code GetCodeWithLoadingFallbacks(string property, string value)
        {
            // Search in this priority: Specified Property -> All Props.
            return GetCodeWithCaseInsensitiveFallback(property, value) ?? GetCodeWithLoadingFallbacks(value);
        }

        public Code GetCodeWithLoadingFallbacks(string value)
        {
            // Code Ids are supposed to be unique, but we shouldn't rely on that assumption.
            return GetCodeWithCaseInsensitiveFallback(Code.IdPropertyName, value) ??
                   GetCodeWithCaseInsensitiveFallback(Code.CodePropertyName, value) ??
                   GetCodeWithCaseInsensitiveFallback(Code.DescriptionPropertyName, value) ??
                   GetCodeWithCaseInsensitiveFallback(Code.DisplayValuePropertyName, value);
        }

        public Code GetCodeWithCaseInsensitiveFallback(string property, string value)
        {
            return GetCode(property, value) ?? GetCode(property, value, false);
        }

        public Code GetCode(string property, string value)
        {
            return GetCode(property, value, true);
        }

        private Code GetCode(string property, string value, bool isCaseSensitive)
        {
            // An empty value returns null before property is checked, so GetCode(null, "") is null
            // but GetCode(null, "x") throws.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException(nameof(property));
            }

            var codeDict = GetCodeDict(property, isCaseSensitive);
            var key = ConvertForCaseSensitivity(value, isCaseSensitive);
            codeDict.TryGetValue(key, out var code);

            return code;
        }

        public Code GetCode(Predicate<CodeAttribute> predicate)
        {
            // Among codes with any attribute passing the predicate, MaxBy on IsValid favours a
            // valid match over an expired one.
            return Codes
                .Where(x => x.Attributes != null && x.Attributes.Any(y => predicate(y)))
                .MaxBy(y => y.IsValid());
        }

        public IEnumerable<Code> GetValidCodesOnly()
        {
            // Deferred query: validity is judged against the clock each time the result is
            // enumerated.
            return Codes.Where(c => c.IsValid());
        }

        /// <summary>
        /// Gets a valid matching code based on given Id(Key Value) and fallback properties.
        /// If a valid match isn't found, an expired match is returned.
        /// Useful if invalid options must be included (Ex: Incident Disposition code should always be available)
        /// </summary>
        /// <param name="id">The Code Value</param>
        /// <param name="property">The Property to look against for a matched value</param>
        public Code GetValidCodePreferred(string id, string property)
        {
            return GetCodeWithPropertyFallback(id, property).MaxBy(c => c.IsValid());
        }

        private IEnumerable<Code> GetCodeWithPropertyFallback(string id, string property)
        {
            var codes = Codes
                .Where(c => c.GetCodeProperty(property) == id)
                .ToList();
            // With no exact match, retries with the property name lowercased. Values are still
            // compared case-sensitively.
            if (!codes.Any())
            {
                codes = Codes
                    .Where(c => c.GetCodeProperty(property.ToLowerInvariant()) == id)
                    .ToList();
            }

            return codes;
        }

        public bool IsNonEmpty()
        {
            return Codes.Count > 0;
        }

        private IDictionary<string, Code> GetCodeDict(string property, bool caseSensitive)
        {
            // GetOrAdd keeps one Lazy per property, and only the stored Lazy is evaluated, so
            // racing threads build each dictionary once.
            return (caseSensitive ? _cachedCodeDicts : _caseInsensitiveCachedCodeDicts)
                .GetOrAdd(property, x => new Lazy<IDictionary<string, Code>>(() => CreateCodeDict(x, caseSensitive))).Value;
        }

        private IDictionary<string, Code> CreateCodeDict(string property, bool isCaseSensitive)
        {
            IDictionary<string, Code> codeDict = new ConcurrentDictionary<string, Code>();
            foreach (var code in Codes)
            {
                var key = code.GetCodeProperty(property);
                // Codes whose property is null are left out.
                if (key != null)
                {
                    var codeDictKey = ConvertForCaseSensitivity(key, isCaseSensitive);
                    // On a duplicate key the first code stays unless it is invalid and the later
                    // one is valid. For example, an expired code and then an active code, both
                    // with id "7", leave the active one. Validity is judged when the dictionary is
                    // built.
                    if (!codeDict.TryAdd(codeDictKey, code) && code.IsValid() && !codeDict[codeDictKey].IsValid())
                    {
                        codeDict[codeDictKey] = code;
                    }
                }
            }

            return codeDict;
        }

        /// <summary>
        /// Must run after Codes is replaced or edited, or lookups keep using dictionaries built
        /// from the old list.
        /// </summary>
        protected void ClearCache()
        {
            _cachedCodeDicts.Clear();
            _caseInsensitiveCachedCodeDicts.Clear();
        }

        private static string ConvertForCaseSensitivity(string value, bool isCaseSensitive)
        {
            // Lowercases with the invariant culture on both insert and lookup, so the keys agree.
            return isCaseSensitive ? value : value.ToLowerInvariant();
        }

        /// <summary>
        /// Maps a property name to its lazily built exact-key dictionary; the next field holds the
        /// lowercased-key dictionaries.
        /// </summary>
        private readonly ConcurrentDictionary<string, Lazy<IDictionary<string, Code>>>
            _cachedCodeDicts = new ConcurrentDictionary<string, Lazy<IDictionary<string, Code>>>();

        private readonly ConcurrentDictionary<string, Lazy<IDictionary<string, Code>>>
            _caseInsensitiveCachedCodeDicts = new ConcurrentDictionary<string, Lazy<IDictionary<string, Code>>>();
    }
}
