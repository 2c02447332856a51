/*
 * Form section that holds a single record using record binding. It is always grouped and is
 * summarized by a RecordSectionSummary.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

public class RecordFormSectionSpec : BaseCompositeFormFieldSpec<IRecordBinding, RecordBinding>, IRecordSectionSpec, IFormSectionSpec
{
    public RecordFormSectionSpec() : base(FormFieldKind.Record) { }
    
    /// <summary>
    /// Fixed to Grouped and kept out of the JSON, so configuration cannot change it.
    /// </summary>
    [JsonIgnore]
    public Shared.FieldTypes.Grouping.GroupingType GroupingType => Shared.FieldTypes.Grouping.GroupingType.Grouped;

    [JsonProperty("summary", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public RecordSectionSummary FormSectionSummary { get; set; } = new();
    
    /// <summary>
    /// A read-only view of FormSectionSummary as IRecordFieldSummary. It is ignored by JSON so the
    /// summary appears once, under "summary".
    /// </summary>
    [JsonIgnore]
    public IRecordFieldSummary Summary => FormSectionSummary;
}
