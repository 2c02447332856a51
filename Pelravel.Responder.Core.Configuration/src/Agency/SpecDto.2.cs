/*
 * Top-level shape of an agency spec JSON document. It gathers package info, active and deprecated
 * forms, code tables, field types, GIS settings, search-related lists, barcodes, CAD entities and
 * core settings. Reading fails if any Required.Always key is missing or null, while "gis" and
 * "searches" may be absent.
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
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency;

public class SpecDto
{
  /// <summary>
  /// Required.Always means the key must exist and be non-null, so each such member is set after a
  /// successful read even though none has a default.
  /// </summary>
  [JsonProperty("packageInfo", Required = Required.Always)] public PackageInfo PackageInfo { get; set; }

  [JsonProperty("forms", Required = Required.Always)]
  public List<FormSpec> Forms { get; set; }

  /// <summary>
  /// Kept apart from Forms, and each entry may name the form that replaces it.
  /// </summary>
  [JsonProperty("deprecatedForms", Required = Required.Always)]
  public List<DeprecatedFormSpec> DeprecatedForms { get; set; }

  [JsonProperty("codeTables", Required = Required.Always)]
  public List<CodeTable> CodeTables { get; set; }

  [JsonProperty("fieldTypes", Required = Required.Always)]
  public List<IFieldTypeSpec> FieldTypes { get; set; }

  /// <summary>
  /// No NullValueHandling, so Gis is null when "gis" is absent and is written as null.
  /// </summary>
  [JsonProperty("gis", Required = Required.Default)] public GisSpec Gis { get; set; }

  /// <summary>
  /// Unlike Gis, a null Searches is left out of output entirely.
  /// </summary>
  [JsonProperty("searches", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public Searches? Searches { get; set; }

  [JsonProperty("rmsSearches", Required = Required.Always)]
  public List<RmsSearch> RmsSearches { get; set; }

  [JsonProperty("searchDestinations", Required = Required.Always)]
  public List<ISearchDestination> SearchDestinations { get; set; }

  [JsonProperty("barcodes", Required = Required.Always)]
  public List<Barcode> Barcodes { get; set; }

  [JsonProperty("searchInputForms", Required = Required.Always)]
  public List<SearchInputFormSpec> SearchInputForms { get; set; }

  [JsonProperty("searchResultMappings", Required = Required.Always)]
  public List<ResultMapping> SearchResultMappings { get; set; }

  [JsonProperty("searchResultSourceLabels", Required = Required.Always)]
  public List<SearchResultSourceLabel> SearchResultSourceLabels { get; set; }

  [JsonProperty("searchResults", Required = Required.Always)]
  public List<SearchResultSpec> SearchResults { get; set; }

  [JsonProperty("cadEntities", Required = Required.Always)]
  public List<CadEntitySpec> CadEntities { get; set; }

  /// <summary>
  /// Holds only code-table names as strings, not the tables themselves.
  /// </summary>
  [JsonProperty("downloadableCodeTables", Required = Required.Always)]
  public List<string> DownloadableCodeTables { get; set; }

  /// <summary>
  /// The core settings object is required like the lists above.
  /// </summary>
  [JsonProperty("core", Required = Required.Always)] public CoreSpec Core { get; set; }
}
