/*
 * Describes how a list section is summarized: the fields to show, title specs for each item, and a
 * label with translations for an empty list. Every key is optional, and a JSON null leaves the
 * default in place.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

public class ListSectionSummary : IListFieldSummary
{
    /// <summary>
    /// Defaults to an empty collection, so an absent or null "summaryFields" gives no fields rather
    /// than null.
    /// </summary>
    [JsonProperty("summaryFields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<string> SummaryFields { get; set; } = new Collection<string>();

    [JsonProperty("itemTitle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ITitleSpec? ItemTitleSpec { get; set; }

    [JsonProperty("itemSubtitle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ITitleSpec? ItemSubtitle { get; set; }

    [JsonProperty("emptyLabel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? EmptyLabel { get; set; }

    /// <summary>
    /// Nullable with no default, unlike SummaryFields, so readers see null when no translations are
    /// given.
    /// </summary>
    [JsonProperty("emptyLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation>? EmptyLabelTranslations { get; set; }
}
