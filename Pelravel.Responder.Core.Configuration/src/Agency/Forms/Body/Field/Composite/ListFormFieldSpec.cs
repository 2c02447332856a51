/*
 * Gives list fields a concrete summary. ListFormFieldSpec reads an optional "summary" object into
 * ListFormFieldSummary and returns it through the abstract Summary property of the list base.
 * ListFormFieldSummary holds optional title specs for each item's title and subtitle, and both are
 * left out of the JSON when null.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite
{
    /// <summary>
    /// The base constructor sets the field kind to List, so this type's parameterless constructor
    /// needs no argument.
    /// </summary>
    public class ListFormFieldSpec : BaseListFormSharedSpec, IListFieldSpec
    {
        #region Properties
        
        [JsonProperty("summary", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ListFormFieldSummary FormFieldSummary { get; set; }

        /// <summary>
        /// Returns null when the JSON had no summary, so callers of Summary must handle a missing
        /// summary.
        /// </summary>
        [JsonIgnore]
        override public IListFieldSummary Summary => FormFieldSummary;

        #endregion

        public ListFormFieldSpec() { }
    }

    public class ListFormFieldSummary : IListFieldSummary
    {
        #region Properties

        [JsonProperty("itemTitle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ITitleSpec ItemTitleSpec { get; set; }

        [JsonProperty("itemSubtitle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ITitleSpec ItemSubtitle { get; set; }

        #endregion

        public ListFormFieldSummary() { }
    }
}
