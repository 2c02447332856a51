/*
 * Base for result fields that contain child result fields, adding an optional master entity and a
 * child list to BaseResultFieldSpec. Child specs are read from "fields" into ResultFields. Fields
 * exposes that same list as read-only IFieldSpec items for code that works against
 * ICompositeFieldSpec.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Composite
{
    public class BaseCompositeResultFieldSpec<TBindingInterface, TBindingImplementation>
        : BaseResultFieldSpec<TBindingInterface, TBindingImplementation>,
         ICompositeFieldSpec,
          IHasEntity
        where TBindingInterface : IBinding
        where TBindingImplementation : TBindingInterface, new()
    {
        public BaseCompositeResultFieldSpec(ResultFieldKind kind) : base(kind) { }

        [JsonProperty(PropertyName = "masterEntity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MasterEntity? MasterEntity { get; set; }

        /// <summary>
        /// Returns the live list rather than a copy, so changes to ResultFields show through. This
        /// compiles because IReadOnlyCollection&lt;T&gt; is covariant.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyCollection<IFieldSpec> Fields => ResultFields;

        /// <summary>
        /// Must be present and non-null in JSON. An empty array gives a composite with no children.
        /// </summary>
        [JsonProperty(PropertyName = "fields", Required = Required.Always)]
        public List<IResultFieldSpec> ResultFields { get; set; } = new List<IResultFieldSpec>();
    }
}
