/*
 * Wraps a SpecDto as the runtime spec, indexing its lists at construction into dictionaries keyed
 * by name, master entity or type. It answers package-level feature questions from PackageInfo.
 * Apart from the two search-result lists, properties are get-only and are fixed once the
 * constructor finishes.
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
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
	public class SpecRoot : ISpecRoot
	{
		public SpecRoot(SpecDto specDto)
		{
			PackageInfo = specDto.PackageInfo;

			Searches = specDto.Searches;
			// LINQ ToDictionary throws on a duplicate key, so two RMS searches with the same
			// MasterEntity fail construction, and the same holds for CadEntities and Barcodes. The
			// name-keyed collections go through ToDictionaryIgnoreDuplicates instead.
			RmsSearches = specDto.RmsSearches.ToDictionary(x => x.MasterEntity);
			CadEntities = specDto.CadEntities.ToDictionary(entity => entity.MasterEntity);

			FieldTypes = specDto.FieldTypes.ToDictionaryIgnoreDuplicates(fieldType => fieldType.Name);

			CodeTables = specDto.CodeTables.ToDictionaryIgnoreDuplicates(codeTable => codeTable.Name);
			// Union drops items equal under FormSpec's default equality and yields current forms
			// before deprecated ones; forms that merely share a Name are then passed to
			// ToDictionaryIgnoreDuplicates.
			IEnumerable<FormSpec> forms = specDto.Forms.Union(specDto.DeprecatedForms);
			Forms = forms.ToDictionaryIgnoreDuplicates(form => form.Name);
			Barcodes = specDto.Barcodes.ToDictionary(x => x.Type);
			SearchDestinations = specDto.SearchDestinations.ToDictionaryIgnoreDuplicates(collection => collection.Name);
			SearchInputForms = specDto.SearchInputForms.ToDictionaryIgnoreDuplicates(form => form.Name);
			SearchResultMappings = specDto.SearchResultMappings;
			SearchResultSourceLabels = specDto.SearchResultSourceLabels;
			SearchResults = specDto.SearchResults.ToDictionaryIgnoreDuplicates(searchResult => searchResult.Name);

			// Duplicate code-table names collapse into one entry in the set.
			ExpectedCodeTables = specDto.DownloadableCodeTables.ToHashSet();

			Gis = specDto.Gis;
			Core = specDto.Core;
		}

		public IDictionary<string, IFieldTypeSpec> FieldTypes { get; }
		public HashSet<string> ExpectedCodeTables { get; }
		public IDictionary<string, CodeTable> CodeTables { get; }

		public Searches Searches { get; }
		public IDictionary<MasterEntity, RmsSearch> RmsSearches { get; }
		public IDictionary<MasterEntity, CadEntitySpec> CadEntities { get; }
		public IDictionary<string, ISearchDestination> SearchDestinations { get; }
		public IDictionary<BarcodeType, Barcode> Barcodes { get; }
		public IDictionary<string, SearchInputFormSpec> SearchInputForms { get; }
		public IList<ResultMapping> SearchResultMappings { get; set; }
		public IList<SearchResultSourceLabel> SearchResultSourceLabels { get; set; }
		public IDictionary<string, SearchResultSpec> SearchResults { get; }

		public IDictionary<string, FormSpec> Forms { get; }
		
		public PackageInfo PackageInfo { get; }
		public GisSpec Gis { get; }
		public CoreSpec Core { get; }
		
		public bool IsFeatureEnabled(FeatureFlag featureFlag)
		{
			// A null PackageInfo or a null EnabledFeatures list gives false.
			return PackageInfo?.EnabledFeatures?.Contains(featureFlag) == true;
		}
		
		public bool IsExperimental(Experimental experimental)
		{
			// True when the package's experimental level is at or below the queried level in the
			// enum's numeric order, so one package level enables every level at or above it.
			return PackageInfo.Experimental <= experimental;
		}

		public bool IsDevToolsEnabled()
		{
			// Comparing with true turns a missing PackageInfo into false; the demo-tools check
			// below works the same way.
			return PackageInfo?.DevTools == true;
		}
		
		public bool IsDemoToolsEnabled()
		{
			return PackageInfo?.DemoTools == true;
		}
	}
}
