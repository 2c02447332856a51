/*
 * Describes a record field: a composite field whose child fields share one record binding. It
 * fixes the kind to Record and requires a grouping type written as its enum name. It reads an
 * optional summary into RecordFieldSummary and returns it through the IRecordFieldSummary
 * interface.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite
{
    public class RecordFormFieldSpec : BaseCompositeFormFieldSpec<IRecordBinding, RecordBinding>, IRecordFieldSpec
    {
        #region Properties

        [JsonProperty("groupingType", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public GroupingType GroupingType { get; set; }

        [JsonProperty("summary", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public RecordFieldSummary FormFieldSummary { get; set; }

        /// <summary>
        /// Returns null when the JSON had no summary. JsonIgnore keeps it from being written next
        /// to the "summary" property it mirrors.
        /// </summary>
        [JsonIgnore]
        public IRecordFieldSummary Summary => FormFieldSummary;

        #endregion

        public RecordFormFieldSpec() : base(FormFieldKind.Record) { }
    }
}
