/*
 * Holds a search-input field's kind and modes as read from JSON, and exposes them in the form-mode
 * types that the bound-field base works with. Newtonsoft reads "kind" and "defaultMode" as enum
 * names, plus an optional "dynamicMode" list. The overridden DefaultMode and DynamicMode convert
 * these values on every read, through SearchInputModeExtensions and
 * DynamicSearchInputModeCondition.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field
{
    public class BaseSearchInputFieldSpec<TBindingInterface, TBindingImplementation>
        : BaseBoundFieldSpec<TBindingInterface, TBindingImplementation>,
        ISearchInputFieldSpec
        where TBindingInterface : Shared.Binding.IBinding
        where TBindingImplementation : TBindingInterface, new()
    {
        /// <summary>
        /// Subclasses pass their fixed kind here. Because Kind also has a public setter and is
        /// required in JSON, a deserialized "kind" value replaces the one set by the constructor.
        /// </summary>
        public BaseSearchInputFieldSpec(SearchInputFieldKind kind)
        {
            Kind = kind;
        }

        [JsonProperty(PropertyName = "kind", Required = Required.Always)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SearchInputFieldKind Kind { get; set; }

        [JsonProperty(PropertyName = "defaultMode", Required = Required.Always)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SearchInputMode SearchDefaultMode { get; set; }

        [JsonProperty(PropertyName = "dynamicMode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<DynamicSearchInputModeCondition> SearchDynamicMode { get; set; }

        /// <summary>
        /// A new list is built on each read. When "dynamicMode" is absent, SearchDynamicMode is
        /// null and this returns null rather than an empty list.
        /// </summary>
        [JsonIgnore]
        public override ICollection<DynamicFormModeConditionSpec> DynamicMode => SearchDynamicMode?.Select(x => x.ToFormModeConditionSpec()).ToList();

        /// <summary>
        /// The conversion runs lazily, so an unmapped SearchInputMode value throws
        /// ArgumentException when this property is read.
        /// </summary>
        [JsonIgnore]
        public override BlockingFormMode DefaultMode => SearchDefaultMode.ToBlockingFormMode();
    }
}
