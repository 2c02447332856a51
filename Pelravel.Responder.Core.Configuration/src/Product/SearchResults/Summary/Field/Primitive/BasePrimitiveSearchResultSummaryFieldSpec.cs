/*
 * Generic base for single-value summary fields: it adds a required kind and type string to the
 * bound field base and fills the primitive field interface. Concrete subclasses choose the binding
 * types and pass their kind to the constructor.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class BasePrimitiveSearchResultSummaryFieldSpec<TBindingInterface, TBindingImplementation> : BaseBoundFieldSpec<TBindingInterface, TBindingImplementation>
        , IPrimitiveFieldSpec<TBindingInterface>, ISearchResultSummaryFieldSpec
        where TBindingInterface : IBinding
        where TBindingImplementation : TBindingInterface, new()
    {
        public BasePrimitiveSearchResultSummaryFieldSpec(SearchResultSummaryFieldKind kind)
        {
            Kind = kind;
        }

        [JsonProperty("kind", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SearchResultSummaryFieldKind Kind { get; set; }
            
        [JsonProperty("type", Required = Required.Always)]
        public string Type { get; set; } = null!;

        /// <summary>
        /// This and CalculatedValue always return null despite their non-nullable types and are
        /// kept out of JSON, so callers reading them through the primitive field interface get
        /// null.
        /// </summary>
        [JsonIgnore]
        public WorkflowBinding WorkflowBinding => null!;
            
        [JsonIgnore]
        public ICalculatedValueSpec CalculatedValue => null!;
    }
}
