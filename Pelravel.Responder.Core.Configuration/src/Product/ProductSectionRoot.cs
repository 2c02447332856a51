/*
 * Models the product section of the configuration as read and written by Newtonsoft.Json. It holds
 * searches, RMS searches, search destinations, result mappings and source labels, field types,
 * code tables, barcodes, input forms and result specs. Every key except "searches" is marked
 * Required.Always, so reading throws if any of them is missing or null. Several lists are typed by
 * an interface or by a base class with subtype attributes, so the concrete class of each element
 * is chosen by converters while reading.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Product
{
    public class ProductSectionRoot
    {
        /// <summary>
        /// Optional: a missing key leaves this null, and NullValueHandling.Ignore skips a null when
        /// reading and omits it when writing.
        /// </summary>
        [JsonProperty("searches", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Searches Searches { get; set; }

        [JsonProperty("rmsSearches", Required = Required.Always)]
        public List<RmsSearch.RmsSearch> RmsSearches { get; set; }

        /// <summary>
        /// The element type is an interface, which Newtonsoft.Json cannot create on its own, so
        /// reading these elements needs a converter or type-name handling that supplies the
        /// concrete class.
        /// </summary>
        [JsonProperty("searchDestinations", Required = Required.Always)]
        public List<ISearchDestination> SearchDestinations { get; set; }

        [JsonProperty("searchResultMappings", Required = Required.Always)]
        public List<ResultMapping> SearchResultMappings { get; set; }

        [JsonProperty("searchResultSourceLabels", Required = Required.Always)]
        public List<SearchResultSourceLabel> SearchResultSourceLabels { get; set; }

        /// <summary>
        /// The empty-collection initializers only give instances built in code a non-null
        /// collection; JSON must still supply each key, because Required.Always rejects a missing
        /// or null value.
        /// </summary>
        [JsonProperty("fieldTypes", Required = Required.Always)]
        public ICollection<IFieldTypeSpec> FieldTypes { get; set; } = new Collection<IFieldTypeSpec>();

        [JsonProperty("codeTables", Required = Required.Always)]
        public ICollection<CodeTable> CodeTables { get; set; } = new Collection<CodeTable>();

        [JsonProperty("barcodes", Required = Required.Always)]
        public ICollection<Barcode> Barcodes { get; set; } = new Collection<Barcode>();

        [JsonProperty("searchInputForms", Required = Required.Always)]
        public ICollection<SearchInputFormSpec> SearchInputForms { get; set; } = new Collection<SearchInputFormSpec>();

        /// <summary>
        /// Elements are read through the "kind" discriminator declared on SearchResultSpec, so
        /// "standard" and "image" entries become StandardSearchResultSpec and
        /// ImageSearchResultSpec.
        /// </summary>
        [JsonProperty("searchResults", Required = Required.Always)]
        public ICollection<SearchResultSpec> SearchResults { get; set; } = new Collection<SearchResultSpec>();
    }
}
