/*
 * Concrete list form field whose optional "summary" JSON deserializes into a ListFormFieldSummary.
 * Summary returns that same object, or null when the JSON has none.
 */
using Pelravel.Responder.Core.Configuration.Json.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;

public class ListFormFieldSpec : BaseListFormSharedSpec, IListFieldSpec
{
    [JsonProperty("summary", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ListFormFieldSummary FormFieldSummary { get; set; }

    [JsonIgnore]
    public override IListFieldSummary Summary => FormFieldSummary;
}
