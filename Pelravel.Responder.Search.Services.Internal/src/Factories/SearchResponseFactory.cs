/*
 * Converts a search gateway response into the internal search response model. Items are mapped one
 * at a time: the spec's result spec for the response's category and the item's type decides
 * whether a standard or an image result is built, and items with no matching spec are logged and
 * dropped. Standard results also get a summary and sections created from their spec.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public class SearchResponseFactory(
	ISpecService specService,
	ISearchResultSummaryFactory searchResultSummaryFactory,
	ISectionFactory sectionFactory,
	ILoggerFactory loggerFactory,
	IJsonPathUtils pathUtils) : ISearchResponseFactory
{
	private readonly ISpecService _specService = specService;
	private readonly ISearchResultSummaryFactory _searchResultSummaryFactory = searchResultSummaryFactory;
	private readonly ISectionFactory _sectionFactory = sectionFactory;
	private readonly ILoggerFactory _loggerFactory = loggerFactory;
	private readonly IJsonPathUtils _pathUtils = pathUtils;
	/// <summary>
	/// Created from the injected logger factory rather than injected directly.
	/// </summary>
	private readonly ILogger<SearchResponseFactory> _logger = loggerFactory.CreateLogger<SearchResponseFactory>();

	public async Task<ISearchResponseInternal> CreateSearchResponseAsync(SearchResponse responseDto)
	{
		var spec = await _specService.GetSpecAsync();

		// A response with no Data yields an empty result list rather than an error.
		var resultDtoList = responseDto.Data?.Models.ToNonNullList() ?? [];

		SearchDatabaseCategory category = responseDto.ToSearchDatabaseCategory();

		// Nulls from CreateSearchResult are filtered out; for example, three items where one
		// item's type has no spec produce a response with two results.
		var results = resultDtoList.Select(resultDto =>
		{
			return CreateSearchResult(spec, resultDto, category);
		}).Where(result => result is not null).ToList();

		// The null-forgiving operator is backed by the filter above.
		return new global::Pelravel.Responder.Search.Services.Internal.Models.SearchResponse(responseDto, results!);
	}

	private IBaseSearchResultInternal? CreateSearchResult(ISpecRoot spec, ResponseItem item, SearchDatabaseCategory category)
	{
		// Standard is tested before image; a null spec or any other spec type falls through to the
		// warning.
		SearchResultSpec? resultSpec = spec.GetSearchResultSpec(category, item.Type);
		if (resultSpec is StandardSearchResultSpec standardResultSpec)
		{
			return CreateStandardSearchResult(standardResultSpec, item, category);
		}

		if (resultSpec is ImageSearchResultSpec imageResultSpec)
		{
			return CreateImageSearchResult(imageResultSpec, item, category);
		}

		_logger.LogWarning("No search result spec found for category {category} and type {type}.  Ignoring result.", category, item.Type);

		return null;
	}

	private IBaseSearchResultInternal CreateStandardSearchResult(StandardSearchResultSpec searchResultSpec, ResponseItem item, SearchDatabaseCategory category)
	{
		var resultSummary = _searchResultSummaryFactory.CreateSearchResultSummary(searchResultSpec.Summary);
		var sections = searchResultSpec.Sections
			.Select(section =>
			{
				var returnSection = _sectionFactory.CreateSection(section);
				return returnSection;
			}).ToList();

		// Each result gets its own logger typed to SearchResult.
		return new global::Pelravel.Responder.Search.Services.Internal.Models.SearchResult(item, category, searchResultSpec, resultSummary, sections, _loggerFactory.CreateLogger<global::Pelravel.Responder.Search.Services.Internal.Models.SearchResult>());
	}

	private IBaseSearchResultInternal CreateImageSearchResult(ImageSearchResultSpec searchResultSpec, ResponseItem item, SearchDatabaseCategory category)
	{
		// Item data is cast with as, so data that is not a JToken reaches the image result as
		// null; the RMS flag comes from the category.
		return new ImageSearchResult(
			_loggerFactory.CreateLogger<ImageSearchResult>(),
			item.Id,
			item.Data as JToken,
			category.IsRms(),
			item.Alerts,
			searchResultSpec,
			_pathUtils);
	}
}
