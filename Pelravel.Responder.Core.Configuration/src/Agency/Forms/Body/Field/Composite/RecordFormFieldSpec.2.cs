/*
 * Form field that groups child fields into one record, with its kind fixed to Record and a record
 * binding. It adds a required "groupingType", read and written as an enum name string. It also
 * adds an optional summary, which Summary exposes through the shared record field interface.
 */
using Pelravel.Responder.Core.Configuration.Json.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;

public class RecordFormFieldSpec : BaseCompositeFormFieldSpec<IRecordBinding, RecordBinding>, IRecordFieldSpec
{
    public RecordFormFieldSpec() : base(FormFieldKind.Record)
    {
    }

    [JsonProperty("groupingType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public GroupingType GroupingType { get; set; }

    [JsonProperty("summary", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public RecordFieldSummary FormFieldSummary { get; set; }

    [JsonIgnore]
    public IRecordFieldSummary Summary => FormFieldSummary;
}
