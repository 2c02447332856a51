/*
 * Describes the read side of the downloaded configuration in three groups. Base parts are field
 * types and code tables; product parts are searches, search inputs, barcodes and result mappings
 * and labels. Agency parts are forms, package info, GIS and session timing, plus feature and tool
 * checks. SpecExtensions builds its lookups on this interface. SpecFormats holds the format
 * identifiers for the manifest, print items and the spec as downloaded and as stored.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Agency.Core;

namespace Pelravel.Responder.Core.Configuration.Models
{
    public interface ISpecRoot
    {
        #region Base spec

        IDictionary<string, IFieldTypeSpec> FieldTypes { get; }
        /// <summary>
        /// Names of the code tables the spec expects. Being a set, it holds each name at most once.
        /// </summary>
        HashSet<string> ExpectedCodeTables { get; }
        IDictionary<string, CodeTable> CodeTables { get; }

        #endregion

        #region Product spec

        public Searches Searches { get; }
        public IDictionary<MasterEntity, RmsSearch> RmsSearches { get; }
        public CadEntitiesSpec CadEntities { get; }
        public IDictionary<string, ISearchDestination> SearchDestinations { get; }
        public IDictionary<BarcodeType, Barcode> Barcodes { get; }
        public IDictionary<string, SearchInputFormSpec> SearchInputForms { get; }
        /// <summary>
        /// Unlike most members, the two search result lists have setters, so they can be replaced
        /// after loading.
        /// </summary>
        public IList<ResultMapping> SearchResultMappings { get; set; }
        public IList<SearchResultSourceLabel> SearchResultSourceLabels { get; set; }
        public IDictionary<string, Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.SearchResultSpec> SearchResults { get; }

        #endregion

        #region Agency spec

        IDictionary<string, FormSpec> Forms { get; }
        public PackageInfo PackageInfo { get; }
        public GisSpec Gis { get; }
        public CoreSpec Core { get; }

        bool IsFeatureEnabled(FeatureFlag featureFlag);
        bool IsDevToolsEnabled();
        bool IsDemoToolsEnabled();

        #endregion
    }

    public static class SpecFormats
    {
        #region Properties

        public const string ManifestFormat = "1.0.0";
        public const string PrintTemplateFormat = "1.0.0";
        /// <summary>
        /// Null, unlike the other format constants, so print resources carry no format identifier
        /// here.
        /// </summary>
        public const string PrintResourceFormat = null;
        /// <summary>
        /// Download and storage formats are separate constants, so the stored layout can be tracked
        /// apart from the downloaded one.
        /// </summary>
        public const string SpecDownloadFormat = "12.5.0";
        public const string SpecStorageFormat = "12.5.0";
        #endregion
    }
}
