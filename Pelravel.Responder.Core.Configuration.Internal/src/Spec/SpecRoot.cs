/*
 * Turns the downloaded configuration package's transfer object into the in-memory model that the
 * rest of the configuration code queries. Most collections are re-keyed into dictionaries by name
 * or by type so later lookups go straight to an entry, while a few parts are taken over as they
 * are. Package information also answers the feature-flag and tool-switch questions, defaulting to
 * false when it or its feature list is missing.
 */
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency;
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
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
    public class SpecRoot : ISpecRoot
    {
        public SpecRoot(SpecDto specDto)
        {
            PackageInfo = specDto.PackageInfo;

            Searches = specDto.Searches;
            // RmsSearches and Barcodes use the standard ToDictionary, which throws when two
            // entries share a MasterEntity or a Barcode type, so a package with such a duplicate
            // fails construction; the name-keyed maps go through ToDictionaryIgnoreDuplicates
            // instead.
            RmsSearches = specDto.RmsSearches.ToDictionary(x => x.MasterEntity);
            CadEntities = specDto.CadEntities;
            FieldTypes = specDto.FieldTypes.ToDictionaryIgnoreDuplicates(fieldType => fieldType.Name);
            CodeTables = specDto.CodeTables.ToDictionaryIgnoreDuplicates(codeTable => codeTable.Name);

            // Deprecated forms are merged into the same Forms map, so name lookups and HasForm
            // checks see them alongside current forms; Union first drops elements that are equal
            // under the default comparer.
            var forms = specDto.Forms.Union(specDto.DeprecatedForms);
            Forms = forms.ToDictionaryIgnoreDuplicates(form => form.Name);
            Barcodes = specDto.Barcodes.ToDictionary(x => x.Type);
            SearchDestinations = specDto.SearchDestinations.ToDictionaryIgnoreDuplicates(collection => collection.Name);
            SearchInputForms = specDto.SearchInputForms.ToDictionaryIgnoreDuplicates(form => form.Name);
            SearchResultMappings = specDto.SearchResultMappings;
            SearchResultSourceLabels = specDto.SearchResultSourceLabels;

            SearchResults = specDto.SearchResults.ToDictionaryIgnoreDuplicates(searchResult => searchResult.Name);
            // Copying into a HashSet removes repeated code table names and gives constant-time
            // membership checks.
            ExpectedCodeTables = [.. specDto.DownloadableCodeTables];
            Gis = specDto.Gis;
            Core = specDto.Core;
        }

        public IDictionary<string, IFieldTypeSpec> FieldTypes { get; }
        public HashSet<string> ExpectedCodeTables { get; }
        public IDictionary<string, CodeTable> CodeTables { get; }
        public Searches Searches { get; }
        public IDictionary<MasterEntity, RmsSearch> RmsSearches { get; }
        public CadEntitiesSpec CadEntities { get; }
        public IDictionary<string, ISearchDestination> SearchDestinations { get; }
        public IDictionary<BarcodeType, Barcode> Barcodes { get; }
        public IDictionary<string, SearchInputFormSpec> SearchInputForms { get; }
        /// <summary>
        /// These two lists are the only settable properties and start as the DTO's own list
        /// references, so they can be replaced after construction while everything else stays as
        /// first set.
        /// </summary>
        public IList<ResultMapping> SearchResultMappings { get; set; }
        public IList<SearchResultSourceLabel> SearchResultSourceLabels { get; set; }
        public IDictionary<string, SearchResultSpec> SearchResults { get; }
        public IDictionary<string, FormSpec> Forms { get; }
        public PackageInfo PackageInfo { get; }
        public GisSpec Gis { get; }
        public CoreSpec Core { get; }

        /// <summary>
        /// False when PackageInfo or its EnabledFeatures list is null, as well as when the flag is
        /// absent.
        /// </summary>
        public bool IsFeatureEnabled(FeatureFlag featureFlag)
            => PackageInfo?.EnabledFeatures?.Contains(featureFlag) ?? false;

        public bool IsDevToolsEnabled()
            => PackageInfo?.DevTools ?? false;

        public bool IsDemoToolsEnabled()
            => PackageInfo?.DemoTools ?? false;
    }
}
