/*
 * Holds the settings every list field shares: how each item is labelled, the mode an item starts
 * in, conditions that can change that mode, and rules that check each item. It builds on the
 * composite base with list binding types and always sets the field kind to List, so subclasses
 * only add how their summary is stored. Summary is abstract so each subclass can deserialize its
 * own concrete summary type and return it through IListFieldSummary.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.List;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Multiselect.ListItemChoice;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FormBinding;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite
{
    public abstract class BaseListFormSharedSpec : BaseCompositeFormFieldSpec<IListBinding, ListBinding>, IListFieldSpec
    {
        #region Properties

        [JsonProperty("itemLabel", Required = Required.Always)]
        public string ItemLabel { get; set; }

        /// <summary>
        /// Optional locale versions of ItemLabel. SpecExtensions.ToTranslationDictionary turns such
        /// a collection into a map from locale to text.
        /// </summary>
        [JsonProperty("itemLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<Translation> ItemLabelTranslations { get; set; }

        [JsonProperty("defaultItemMode", Required = Required.Always)]
        public BlockingListItemMode DefaultItemMode { get; set; }

        [JsonProperty("dynamicItemMode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<DynamicListItemModeConditionSpec> DynamicItemMode { get; set; }

        [JsonProperty("itemValidation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<ValidationRule> ItemValidation { get; set; }
        
        public abstract IListFieldSummary Summary { get; }

        #endregion

        protected BaseListFormSharedSpec() : base(FormFieldKind.List) { }

    }
}
