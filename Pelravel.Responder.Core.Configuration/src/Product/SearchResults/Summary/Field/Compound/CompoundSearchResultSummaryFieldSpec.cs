/*
 * Summary field built from other summary fields, with a display spec saying how their values are
 * concatenated. Only its kind, display and nested fields go to JSON; the field-spec members it
 * shares with other specs are derived rather than stored.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Compound
{
    public class CompoundSearchResultSummaryFieldSpec : BaseFieldSpec, ICompoundSearchResultSummaryFieldSpec
    {
        [JsonProperty("kind", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SearchResultSummaryFieldKind Kind { get; set; }
        
        /// <summary>
        /// Always null and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public MasterEntity? MasterEntity => null;

        /// <summary>
        /// The same list as SummaryFields seen as read-only field specs, so changes to
        /// SummaryFields show here.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyCollection<IFieldSpec> Fields => SummaryFields;

        [JsonProperty("display", Required = Required.Always)]
        public ConcatenateCompoundSearchResultDisplay Display { get; set; } = new ConcatenateCompoundSearchResultDisplay();

        [JsonProperty("fields", Required = Required.Always)]
        public List<ISearchResultSummaryFieldSpec> SummaryFields { get; set; } = new List<ISearchResultSummaryFieldSpec>();

    }
}
