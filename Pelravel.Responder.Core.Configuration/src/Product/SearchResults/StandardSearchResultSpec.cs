/*
 * Defines the "standard" kind of search result, which requires a result type, a summary and a list
 * of sections, and may name a master entity. Both enums are read and written by name.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults
{
    public class StandardSearchResultSpec : SearchResultSpec
    {
        /// <summary>
        /// Nullable, so an absent key leaves it null instead of the enum's first member; a null is
        /// also omitted on write.
        /// </summary>
        [JsonProperty("masterEntity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public MasterEntity? MasterEntity { get; set; }

        [JsonProperty("resultType", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SearchResultType ResultType { get; set; }

        /// <summary>
        /// new() gives instances built in code a summary object; JSON must still supply the key.
        /// </summary>
        [JsonProperty("summary", Required = Required.Always)]
        public SearchResultSummarySpec Summary { get; set; } = new();

        /// <summary>
        /// Sections are typed by interface, so each element needs a converter that resolves
        /// IResultSectionSpec to a concrete class.
        /// </summary>
        [JsonProperty("sections", Required = Required.Always)]
        public ICollection<IResultSectionSpec> Sections { get; set; } = new Collection<IResultSectionSpec>();
    }
}
