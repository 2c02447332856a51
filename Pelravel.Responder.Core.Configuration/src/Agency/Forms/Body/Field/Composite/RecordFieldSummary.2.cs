/*
 * Optional title and subtitle summarizing a record field. Each is skipped on output when null, and
 * an explicit JSON null for either is rejected on input.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;

public class RecordFieldSummary : IRecordFieldSummary
{
    [JsonProperty("title", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ITitleSpec Title { get; set; }

    [JsonProperty("subtitle", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ITitleSpec Subtitle { get; set; }
}
