/*
 * Holds the JSON shape of one distribution change, read and written with Newtonsoft. Each optional
 * member follows one pattern: it is left out of output when null, and an explicit JSON null on
 * input fails deserialization. FailureCount is the exception: it is always written and is zero
 * when absent. The resource type travels as raw text in TypeString, and Type is an unserialized
 * typed view over that text, so a type string that matches no enum member still survives a round
 * trip.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Distribution.Change
{
    public class ChangeDetails
    {
        #region Private Properties
        /// <summary>
        /// Cache behind Type, filled from TypeString on the first read that converts to a value.
        /// </summary>
        private ResourceType? _type;
        #endregion

        #region Public Properties
        [JsonProperty("index", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string? Index { get; set; }

        [JsonProperty("url", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string? Url { get; set; }

        [JsonProperty("operation", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ChangeOperation? Operation { get; set; }

        [JsonIgnore]
        public ResourceType? Type
        {
            // Once a non-null value is cached, later writes to TypeString no longer change Type; a
            // conversion that yields null is tried again on every read.
            get => _type ??= TypeString.GetEnumMemberFromValue<ResourceType>();
            init
            {
                _type = value;
                // Keeps the serialized text in step with the typed value, and a null Type replaces
                // any earlier text rather than leaving it.
                TypeString = _type == null ? string.Empty : _type.GetEnumMemberValue();
            }
        }

        [JsonProperty("type", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string? TypeString { get; set; }

        [JsonProperty("category", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public AudienceCategory? Category { get; set; }

        [JsonProperty("version", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public ResourceVersion? ResourceVersion { get; set; }

        [JsonProperty("expiryDate", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? ExpiryDate { get; set; }
        
        [JsonProperty("alert", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public double? Alert { get; set; }
        
        [JsonProperty("additionalData", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string, object>? AdditionalData { get; set; }

        /// <summary>
        /// Has no null or required settings, so it is written even at 0, and a missing key leaves
        /// it at 0.
        /// </summary>
        [JsonProperty("failureCount")]
        public int FailureCount { get; set; }
        #endregion
    }
}
