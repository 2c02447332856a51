/*
 * Form-level list section whose summary is a ListSectionSummary. Shared code reaches that summary
 * through the IListFieldSummary Summary override.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

public class ListFormSectionSpec : BaseListFormSharedSpec, IListSectionSpec, IFormSectionSpec
{
    /// <summary>
    /// JsonIgnore keeps this alias out of the JSON, so the summary is read and written only under
    /// "summary".
    /// </summary>
    [JsonIgnore]
    public override IListFieldSummary Summary => FormSectionSummary;

    /// <summary>
    /// Starts as a new summary, and a JSON null is skipped, so Summary is not null unless code sets
    /// this to null.
    /// </summary>
    [JsonProperty("summary", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ListSectionSummary FormSectionSummary { get; set; } = new();
}
