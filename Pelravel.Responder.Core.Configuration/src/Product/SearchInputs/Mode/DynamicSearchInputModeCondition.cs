/*
 * Represents one entry of a search field's "dynamicMode" list, pairing a required condition with a
 * required mode given by enum name. BaseSearchInputFieldSpec.DynamicMode calls
 * ToFormModeConditionSpec on each entry to get the form-side equivalent.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Mode
{
    public class DynamicSearchInputModeCondition
    {
        [JsonProperty(PropertyName = "condition", Required = Required.Always)]
        public IConditionSpec ConditionSpec { get; set; }

        [JsonProperty(PropertyName = "mode", Required = Required.Always)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SearchInputMode Mode { get; set; }

        /// <summary>
        /// The same condition reference is passed through, and only the mode is converted. An
        /// unmapped mode therefore throws ArgumentException here.
        /// </summary>
        public DynamicFormModeConditionSpec ToFormModeConditionSpec()
        {
            return new DynamicFormModeConditionSpec
            {
                ConditionSpec = this.ConditionSpec,
                Mode = this.Mode.ToBlockingFormMode()
            };
        }
    }
}
