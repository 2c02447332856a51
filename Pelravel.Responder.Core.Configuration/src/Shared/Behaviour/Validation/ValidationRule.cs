/*
 * Pairs a required condition spec with how its result is reported: a message, message
 * translations, a severity and a list of completeness stages. All fields but the condition may be
 * absent on read and are written as nulls when unset.
 */
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation
{
    public class ValidationRule
    {
        [JsonProperty("condition", Required = Required.Always)]
        public IConditionSpec ConditionSpec { get; set; }

        [JsonProperty("message", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Message { get; set; }

        [JsonProperty("messageTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public ICollection<Translation> MessageTranslations { get; set; }

        /// <summary>
        /// Severity is a value type, so an absent field leaves the enum's default value rather than
        /// null.
        /// </summary>
        [JsonProperty("severity", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ValidationSeverity Severity { get; set; }

        /// <summary>
        /// ItemConverterType makes each listed stage read and write by its enum name.
        /// </summary>
        [JsonProperty("blocksOnly", Required = Required.Default,
            NullValueHandling = NullValueHandling.Include, ItemConverterType = typeof(StringEnumConverter))]
        public ICollection<CompletenessStage> BlocksOnly { get; set; }
    }
}
