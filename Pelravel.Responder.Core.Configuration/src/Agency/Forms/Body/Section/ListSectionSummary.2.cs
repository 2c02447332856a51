/*
 * JSON model of a list section summary: optional title and subtitle specs for each item, an empty
 * label with its translations, and the names of the summary fields. Null optional values are left
 * out of output.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section
{
    public class ListSectionSummary : IListFieldSummary
    {
        [JsonProperty("itemTitle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ITitleSpec? ItemTitleSpec { get; set; }

        [JsonProperty("itemSubtitle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ITitleSpec? ItemSubtitle { get; set; }

        [JsonProperty("emptyLabel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? EmptyLabel { get; set; }

        [JsonProperty("emptyLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<Translation>? EmptyLabelTranslations { get; set; }

        /// <summary>
        /// Starts as an empty collection, and NullValueHandling.Ignore keeps it that way when the
        /// JSON gives null. With Newtonsoft's default creation handling, items read from JSON are
        /// added to this existing collection.
        /// </summary>
        [JsonProperty("summaryFields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<string> SummaryFields { get; set; } = new Collection<string>();
    }
}
