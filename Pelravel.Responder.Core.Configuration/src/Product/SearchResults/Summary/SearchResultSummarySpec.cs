/*
 * Lays out a search result summary as one title field, subtitle fields and further fields, all
 * typed by the summary field interface.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary
{
    public class SearchResultSummarySpec
    {
        /// <summary>
        /// Declared nullable, but "title" must be present and non-null in JSON, so only instances
        /// built in code can lack it; both lists below start empty.
        /// </summary>
        [JsonProperty("title", Required = Required.Always)]
        public ISearchResultSummaryFieldSpec? Title { get; set; }

        [JsonProperty("subtitles", Required = Required.Always)]
        public ICollection<ISearchResultSummaryFieldSpec> Subtitles { get; set; } = new Collection<ISearchResultSummaryFieldSpec>();

        [JsonProperty("fields", Required = Required.Always)]
        public ICollection<ISearchResultSummaryFieldSpec> Fields { get; set; } = new Collection<ISearchResultSummaryFieldSpec>();
    }
}
