/*
 * Maps the root JSON of an agency package onto one object graph that Newtonsoft.Json fills in a
 * single deserialization pass. A key marked Required.Always must be present and non-null, or
 * deserialization throws a JsonSerializationException. So after a successful read every such list
 * is non-null, even though each starts as null!. Keys marked Required.Default with
 * NullValueHandling.Ignore may be left out and then stay null, so callers must null-check Gis,
 * Searches and CadEntities. Each nested spec reads its own keys.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Core;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.Configuration.Models.Agency;

public class SpecDto
{
    #region Properties

    [JsonProperty("packageInfo", Required = Required.Always)]
    public PackageInfo PackageInfo { get; set; } = null!;

    /// <summary>
    /// An empty array satisfies Required.Always; only a missing key or a null value fails.
    /// </summary>
    [JsonProperty("forms", Required = Required.Always)]
    public List<FormSpec> Forms { get; set; } = null!;
    
    [JsonProperty("deprecatedForms", Required = Required.Always)]
    public List<DeprecatedFormSpec> DeprecatedForms { get; set; } = null!;

    [JsonProperty("codeTables", Required = Required.Always)]
    public List<CodeTable> CodeTables { get; set; } = null!;

    /// <summary>
    /// IFieldTypeSpec is an interface, and Newtonsoft cannot create one by itself, so each element
    /// depends on a converter that picks its concrete type from the JSON.
    /// </summary>
    [JsonProperty("fieldTypes", Required = Required.Always)]
    public List<IFieldTypeSpec> FieldTypes { get; set; } = null!;

    /// <summary>
    /// A missing key and an explicit null both leave Gis null; the null! initializer does not
    /// change that.
    /// </summary>
    [JsonProperty("gis", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    // This property is optional because we don't want to add a 'null' gis to all package specs at creation of new tenant packages.
    public GisSpec? Gis { get; set; } = null!;

    [JsonProperty("searches", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public Searches? Searches { get; set; }

    [JsonProperty("rmsSearches", Required = Required.Always)]
    public List<RmsSearch> RmsSearches { get; set; } = null!;

    /// <summary>
    /// To be deprecated, but retained for backward compatibility with API v3.x.
    /// </summary>
    [JsonProperty("searchDestinations", Required = Required.Always)]
    public List<ISearchDestination> SearchDestinations { get; set; } = null!;

    [JsonProperty("barcodes", Required = Required.Always)]
    public List<Barcode> Barcodes { get; set; } = null!;

    [JsonProperty("searchInputForms", Required = Required.Always)]
    public List<SearchInputFormSpec> SearchInputForms { get; set; } = null!;        // This property name intentionally differs from its type name to help distinguish from search results

    [JsonProperty("searchResultMappings", Required = Required.Always)]
    public List<ResultMapping> SearchResultMappings { get; set; } = null!;

    /// <summary>
    /// To be deprecated, but retained for backward compatibility with API v3.x.
    /// </summary>
    [JsonProperty("searchResults", Required = Required.Always)]
    public List<SearchResultSpec> SearchResults { get; set; } = null!;

    [JsonProperty("searchResultSourceLabels", Required = Required.Always)]
    public List<SearchResultSourceLabel> SearchResultSourceLabels { get; set; } = null!;

    [JsonProperty("cadEntities", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public CadEntitiesSpec? CadEntities { get; set; } = null!;

    /// <summary>
    /// Holds plain strings rather than CodeTable objects, and they are not checked here against the
    /// names in CodeTables.
    /// </summary>
    [JsonProperty("downloadableCodeTables", Required = Required.Always)]
    public List<string> DownloadableCodeTables { get; set; } = null!;

    [JsonProperty("core", Required = Required.Always)]
    public CoreSpec Core { get; set; } = null!;

    #endregion
}
