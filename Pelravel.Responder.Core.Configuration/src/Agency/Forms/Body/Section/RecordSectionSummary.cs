/*
 * Extends the record field summary with an empty label, its translations and summary fields for
 * use in form sections. These use the same keys as ListSectionSummary.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

public class RecordSectionSummary: RecordFieldSummary
{
    [JsonProperty("emptyLabel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? EmptyLabel { get; set; }

    [JsonProperty("emptyLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation>? EmptyLabelTranslations { get; set; }

    /// <summary>
    /// Starts empty and a JSON null is skipped, so this list is not null after deserialization.
    /// </summary>
    [JsonProperty("summaryFields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<string> SummaryFields { get; set; } = new Collection<string>();
}
