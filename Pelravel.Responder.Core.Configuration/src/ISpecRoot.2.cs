/*
 * Contract for the root of a loaded configuration spec. It brings together field types, code
 * tables, searches, forms, GIS, package and core settings, mostly as dictionaries keyed by name,
 * master entity or barcode type. Every member is read-only except the two search result lists,
 * which have setters. Feature, experimental, dev tools and demo tools checks are methods rather
 * than data. SpecFormats holds the version strings for the manifest, print template, print
 * resource, spec download and spec storage formats.
 */
using System.Collections.Generic;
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
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.Configuration.Models;

public interface ISpecRoot
{
    IDictionary<string, IFieldTypeSpec> FieldTypes { get; }

    /// <summary>
    /// A set of names kept separately from the CodeTables dictionary, which is also keyed by
    /// string.
    /// </summary>
    HashSet<string> ExpectedCodeTables { get; }
    IDictionary<string, CodeTable> CodeTables { get; }

    Searches Searches { get; }
    IDictionary<MasterEntity, RmsSearch> RmsSearches { get; }
    IDictionary<MasterEntity, CadEntitySpec> CadEntities { get; }

    IDictionary<string, ISearchDestination> SearchDestinations { get; }
    IDictionary<BarcodeType, Barcode> Barcodes { get; }
    IDictionary<string, SearchInputFormSpec> SearchInputForms { get; }
    /// <summary>
    /// Unlike the other members, these two lists can be replaced as a whole through their setters;
    /// SpecExtensions reads source labels from the second.
    /// </summary>
    IList<ResultMapping> SearchResultMappings { get; set; }
    IList<SearchResultSourceLabel> SearchResultSourceLabels { get; set; }

    IDictionary<string, SearchResultSpec> SearchResults { get; }

    IDictionary<string, FormSpec> Forms { get; }

    PackageInfo PackageInfo { get; }
    GisSpec Gis { get; }
    CoreSpec Core { get; }

    bool IsFeatureEnabled(FeatureFlag featureFlag);
    bool IsExperimental(Experimental experimental);
    bool IsDevToolsEnabled();
    bool IsDemoToolsEnabled();
}

/// <summary>
/// Because these are const, other assemblies get the values copied in when they are built and must
/// be rebuilt to see a change; PrintResourceFormat is null.
/// </summary>
public static class SpecFormats
{
    // changed when the version of the manifest format changes.
    public const string ManifestFormat = "1.0.0";

    // changed when the version of the print template format changes.
    public const string PrintTemplateFormat = "1.0.0";

    // changed when the version of the print resource format changes.
    public const string PrintResourceFormat = null;

    // changed when the version of the spec download format changes.
    public const string SpecDownloadFormat = "8.13.0";

    // changed when the version of the spec storage format changes.
    public const string SpecStorageFormat = "8.13.0";
}
