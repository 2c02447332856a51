/*
 * Adds the JSON "type" string and an optional calculated value to the search-input field base, so
 * that primitive search fields satisfy IPrimitiveFieldSpec. Each concrete subclass still fixes
 * Kind through its constructor.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive
{
    public class BasePrimitiveSearchInputFieldSpec<TBindingInterface, TBindingImplementation>
        : BaseSearchInputFieldSpec<TBindingInterface, TBindingImplementation>,
          IPrimitiveFieldSpec<TBindingInterface>
        where TBindingInterface : IBinding
        where TBindingImplementation : TBindingInterface, new()
    {
        public BasePrimitiveSearchInputFieldSpec(SearchInputFieldKind kind) : base(kind) { }

        [JsonProperty(PropertyName = "type", Required = Required.Always)]
        public string Type { get; set; }

        /// <summary>
        /// Optional on input and left out of serialized output when null.
        /// </summary>
        [JsonProperty(PropertyName = "calculatedValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICalculatedValueSpec CalculatedValue { get; set; }

        /// <summary>
        /// Always null for these fields. JsonIgnore keeps it out of JSON in both directions.
        /// </summary>
        [JsonIgnore]
        public WorkflowBinding WorkflowBinding => null;
    }
}
