/*
 * Record result field: a composite result spec fixed to the Record kind that requires a
 * "groupingType" enum name and reports no summary. The alias binds GroupingType to the shared
 * field-types enum.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Composite
{
    using GroupingType = Shared.FieldTypes.Grouping.GroupingType;

    public class RecordResultFieldSpec
        : BaseCompositeResultFieldSpec<IRecordBinding, RecordBinding>,
          IRecordFieldSpec
    {
        public RecordResultFieldSpec()
            : base(ResultFieldKind.Record) { }

        [JsonProperty(PropertyName = "groupingType", Required = Required.Always)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public GroupingType GroupingType { get; set; }

        /// <summary>
        /// Always null, and kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public Shared.Field.Summary.IRecordFieldSummary Summary => null;
    }
}
