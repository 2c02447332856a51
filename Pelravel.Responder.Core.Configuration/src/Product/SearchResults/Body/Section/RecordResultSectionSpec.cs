/*
 * Record section in search results that binds through the record binding. Grouping and summary are
 * fixed in code and excluded from JSON, so neither can be set from configuration.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;

public class RecordResultSectionSpec : BaseResultSectionSpec<IRecordBinding, RecordBinding>, IRecordSectionSpec
{
    public RecordResultSectionSpec() : base(ResultSectionKindSpec.Record)
    {
    }

    /// <summary>
    /// Every read returns Grouped, whatever the configuration holds.
    /// </summary>
    [JsonIgnore] public GroupingType GroupingType => GroupingType.Grouped;

    [JsonIgnore] public IRecordFieldSummary? Summary => null;
}
