/*
 * List result field: a composite result spec fixed to the List kind, with a required item label.
 * Its other IListFieldSpec members are fixed and JsonIgnored: no translations, summary, dynamic
 * item modes or item validation, and every item is Optional.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Composite
{
    public class ListResultFieldSpec
        : BaseCompositeResultFieldSpec<IListBinding, ListBinding>,
          IListFieldSpec
    {
        public ListResultFieldSpec()
            : base(ResultFieldKind.List) { }

        [JsonProperty(PropertyName = "itemLabel", Required = Required.Always)]
        public string ItemLabel { get; set; }

        /// <summary>
        /// Returns null rather than an empty collection, so callers must handle null.
        /// </summary>
        [JsonIgnore]
        public ICollection<Shared.Translation> ItemLabelTranslations => null;

        [JsonIgnore]
        public Shared.Field.Summary.IListFieldSummary Summary => null;

        /// <summary>
        /// A new Optional mode object is built on each read.
        /// </summary>
        [JsonIgnore]
        public Agency.Forms.Body.Mode.BlockingListItemMode DefaultItemMode => new Agency.Forms.Body.Mode.BlockingListItemMode(Agency.Forms.Body.Mode.ListItemMode.Optional);

        [JsonIgnore]
        public ICollection<Agency.Forms.Body.Mode.DynamicListItemModeConditionSpec> DynamicItemMode => null;

        [JsonIgnore]
        public ICollection<Shared.Behaviour.Validation.ValidationRule> ItemValidation => null;
    }
}
