/*
 * Title and subtitle shown for each item of a list field, both optional. Null values are skipped
 * on output, and an explicit JSON null is rejected.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;

public class ListFormFieldSummary : IListFieldSummary
{
    [JsonProperty("itemTitle", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ITitleSpec ItemTitleSpec { get; set; }

    [JsonProperty("itemSubtitle", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ITitleSpec ItemSubtitle { get; set; }
}
