/*
 * Dependent-choice search-input field. It uses the same choice binding pair as
 * ChoiceSearchInputFieldSpec, fixes Kind to DependentChoice, and adds two optional strings read
 * from "dependsOn" and "filteredBy".
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive
{
    public class DependentChoiceSearchInputFieldSpec
        : BasePrimitiveSearchInputFieldSpec<IChoicePrimitiveBinding, ChoicePrimitiveBinding>,
          IDependentChoiceFieldSpec
    {
        public DependentChoiceSearchInputFieldSpec()
            : base(SearchInputFieldKind.DependentChoice) { }

        /// <summary>
        /// Left null when absent from JSON and not written out when null. Nothing in this class
        /// checks the value against other fields.
        /// </summary>
        [JsonProperty(PropertyName = "dependsOn", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string DependsOn { get; set; }

        /// <summary>
        /// Follows the same optional, null-omitted rule as DependsOn.
        /// </summary>
        [JsonProperty(PropertyName = "filteredBy", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FilteredBy { get; set; }
    }
}
