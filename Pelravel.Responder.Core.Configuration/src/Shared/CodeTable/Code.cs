/*
 * Models one code-table entry read from JSON and resolves property names against it. Fixed names
 * map to typed fields, an '@' prefix names a custom attribute, and the start and end dates are
 * parsed on demand. GetCodeProperty is the common entry point for the date getters, attribute
 * lookups and CodeTable's indexing. Display helpers pick the first non-blank text field.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Pelravel.Responder.Infrastructure.Util;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable
{
    public class Code
    {
        /// <summary>
        /// Unlike the other names this one is private, yet GetCodeProperty still resolves the
        /// literal "cadId".
        /// </summary>
        private const string CadIdPropertyName = "cadId";
        public const string IdPropertyName = "id";
        public const string ExternalIdPropertyName = "externalId";
        public const string CodePropertyName = "code";
        public const string DisplayValuePropertyName = "displayValue";
        public const string DescriptionPropertyName = "description";
        public const string LastUpdateTimeStampPropertyName = "lastUpdateTimeStamp";
        public const string StartDatePropertyName = "startDate";
        public const string EndDatePropertyName = "endDate";

        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Id { get; set; }

        [JsonProperty("cadId", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string CadId { get; set; }

        [JsonProperty("externalId", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string ExternalId { get; set; }

        [JsonProperty("lastUpdateTimeStamp", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string LastUpdateTimeStamp { get; set; }

        [JsonProperty("startDate", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string StartDate { get; set; }

        [JsonProperty("endDate", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string EndDate { get; set; }

        /// <summary>
        /// Named Code1 because a C# member cannot share its class's name; the JSON name is still
        /// "code".
        /// </summary>
        [JsonProperty("code", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Code1 { get; set; }

        [JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Description { get; set; }

        [JsonProperty("displayValue", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string DisplayValue { get; set; }

        [JsonProperty("dependentCodes", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public ICollection<string> DependentCodes { get; set; }

        [JsonProperty("attributes", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public ICollection<CodeAttribute> Attributes { get; set; }

        public string GetCodeProperty(string property)
        {
            // Strips one leading colon, so ":id" and "id" resolve alike. A lone ":" is kept and
            // resolves to null. A null property throws here because Length is read first.
            if (property.Length > 1 && property.StartsWith(":"))
            {
                property = property.Substring(1);
            }

            // Names match case-sensitively. Anything else falls through to attribute lookup, so
            // "@color" returns the first attribute named "color", and any other text returns null.
            switch (property)
            {
                case IdPropertyName:
                    return Id;

                case CadIdPropertyName:
                    return CadId;

                case ExternalIdPropertyName:
                    return ExternalId;

                case CodePropertyName:
                    return Code1;

                case DisplayValuePropertyName:
                    return DisplayValue;

                case DescriptionPropertyName:
                    return Description;

                case LastUpdateTimeStampPropertyName:
                    return LastUpdateTimeStamp;

                case StartDatePropertyName:
                    return StartDate;

                case EndDatePropertyName:
                    return EndDate;

                default:
                    return ExtractAttributeValue(property);
            }
        }

        /// <summary>
        /// Caches the parsed value, but a null result is not cached, so a missing or unparsable
        /// date is parsed again on each read. Changing StartDate after a successful read leaves
        /// this value unchanged.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset? StartDateTime => _startDateTime ?? (_startDateTime = GetDateTimeOffsetProperty(StartDatePropertyName));

        /// <summary>
        /// Cached the same way as StartDateTime.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset? EndDateTime => _endDateTime ?? (_endDateTime = GetDateTimeOffsetProperty(EndDatePropertyName));

        private DateTimeOffset? GetDateTimeOffsetProperty(string property)
        {
            // Parses with the current culture's formats. Null or unparsable text yields null.
            return DateTimeOffset.TryParse(GetCodeProperty(property), out var dateTime) ? dateTime : null;
        }

        private string ExtractAttributeValue(string property)
        {
            // Needs the prefix plus at least one character and a non-null attribute list;
            // otherwise returns null.
            if (property.Length > 1 && property.StartsWith("@") && Attributes != null)
            {
                var attribute = property.Substring(1);
                return GetAttributeValue(attribute);
            }

            return null;
        }

        /// <summary>
        /// Returns true whenever a name matches, even when the value is empty, in which case value
        /// is default, such as false for bool. Text that Convert.ChangeType cannot convert throws.
        /// </summary>
        public bool TryGetAttributeValue<T>(string attributeName, out T value)
        {
            if (Attributes != null &&
                Attributes.Any(x => IsAttributeNameMatch(x.Name, attributeName)))
            {
                value = GetAttributeValue<T>(attributeName);
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Expects a non-null Attributes list, which TryGetAttributeValue checks first. The first
        /// match wins, and an empty value gives default(T).
        /// </summary>
        public T GetAttributeValue<T>(string attributeName)
        {
            return Attributes
                .Where(x => IsAttributeNameMatch(x.Name, attributeName))
                .Select(x => GetValueOrDefault<T>(x.Value))
                .FirstOrDefault();
        }

        public string GetAttributeValue(string attributeName)
        {
            return Attributes?
                .Where(x => IsAttributeNameMatch(x.Name, attributeName))
                .Select(x => x.Value)
                .FirstOrDefault();
        }

        /// <summary>
        /// Compares names ignoring case under the invariant culture, so "Color" finds "color".
        /// </summary>
        public string GetAttributeValueCaseInsensitive(string attributeName)
        {
            return Attributes?
                .Where(x => IsAttributeNameMatchCaseInsensitive(x.Name, attributeName))
                .Select(x => x.Value)
                .FirstOrDefault();
        }

        private static bool IsAttributeNameMatch(string attributeName, string matchName)
        {
            return string.Equals(attributeName, matchName);
        }

        private static bool IsAttributeNameMatchCaseInsensitive(string attributeName, string matchName)
        {
            return string.Equals(attributeName, matchName, StringComparison.InvariantCultureIgnoreCase);
        }

        public string DisplayString()
        {
            // The order is Description, then Code1, then DisplayValue, skipping null or whitespace
            // values. Returns an empty string, never null, when all three are blank.
            return !string.IsNullOrWhiteSpace(Description) ? Description :
                !string.IsNullOrWhiteSpace(Code1) ? Code1 :
                !string.IsNullOrWhiteSpace(DisplayValue) ? DisplayValue :
                string.Empty;
        }

        public string DisplayStringPreferDisplayValue()
        {
            // Moves DisplayValue to the front of DisplayString's order.
            return !string.IsNullOrWhiteSpace(DisplayValue) ? DisplayValue : DisplayString();
        }

        private T GetValueOrDefault<T>(string value)
        {
            // Converts using the current culture. Null or empty text gives default(T).
            return !string.IsNullOrEmpty(value) ? (T)Convert.ChangeType(value, typeof(T)) : default;
        }

        /// <summary>
        /// Hold parsed dates. Null means not yet parsed or not parsable.
        /// </summary>
        private DateTimeOffset? _startDateTime;
        private DateTimeOffset? _endDateTime;
    }
}
