/*
 * Converts a gateway search response into a search response model that holds displayable results.
 * The category is derived from the response once and shared by every item. Each item's spec is
 * looked up by that category and the item type: standard specs become SearchResult objects and
 * image specs become ImageSearchResult objects. Items whose spec is neither are logged and
 * dropped, so the result list can be shorter than the response's item list.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public class SearchResponseFactory : ISearchResponseFactory
{
    private readonly ISpecService _specService;
    private readonly ISearchResultSummaryFactory _searchResultSummaryFactory;
    private readonly IAssociatedRecordFactory _associatedRecordFactory;
    private readonly ISectionFactory _sectionFactory;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IJsonPathUtils _pathUtils;
    private readonly ILogger<SearchResponseFactory> _logger;

    public SearchResponseFactory(ISpecService specService,
        ISearchResultSummaryFactory searchResultSummaryFactory,
        ISectionFactory sectionFactory,
        ILoggerFactory loggerFactory,
        IJsonPathUtils pathUtils,
        IAssociatedRecordFactory associatedRecordFactory)
    {
        _specService = specService;
        _searchResultSummaryFactory = searchResultSummaryFactory;
        _sectionFactory = sectionFactory;
        _loggerFactory = loggerFactory;
        _pathUtils = pathUtils;
        _associatedRecordFactory = associatedRecordFactory;
        _logger = loggerFactory.CreateLogger<SearchResponseFactory>();
    }

    public async Task<ISearchResponseInternal> CreateSearchResponseAsync(Core.GatewayClients.Generated.Search.SearchResponse responseDto)
    {
        // The spec is awaited here rather than read synchronously, and the same spec object is
        // used for every item in the response.
        var spec = await _specService.GetSpecAsync();
        // A response with no Data yields an empty item list and therefore a response with no
        // results.
        var items = responseDto.Data?.Models.ToNonNullList() ?? [];
        var category = responseDto.ToSearchDatabaseCategory();
        var results = items
            .Select(resultDto => CreateSearchResult(spec, resultDto, category))
            .Where(result => result != null)
            .ToList();

        // The null-forgiving operator relies on the Where above having removed every null result.
        return new Models.SearchResponse(responseDto, results!);
    }

    private IBaseSearchResultInternal? CreateSearchResult(ISpecRoot spec, ResponseItem item, SearchDatabaseCategory category)
    {
        // For example, an item whose Type has an image result spec under this category takes the
        // second branch, while one with no spec at all reaches the warning.
        var resultSpec = spec.GetSearchResultSpec(category, item.Type);

        if (resultSpec is StandardSearchResultSpec standardSearchResultSpec)
        {
            return CreateStandardSearchResult(standardSearchResultSpec, item, category);
        }

        if (resultSpec is ImageSearchResultSpec imageSearchResultSpec)
        {
            return CreateImageSearchResult(imageSearchResultSpec, item, category);
        }

        _logger.LogWarning("No search result spec found for category {category} and type {type}.  Ignoring result.",
            category, item.Type);
        return null;
    }

    private IBaseSearchResultInternal CreateStandardSearchResult(StandardSearchResultSpec searchResultSpec,
        ResponseItem item, SearchDatabaseCategory category)
    {
        var resultSummary = _searchResultSummaryFactory.CreateSearchResultSummary(searchResultSpec.Summary);
        var sections = searchResultSpec.Sections
            .Select(section => _sectionFactory.CreateSection(section))
            .ToList();
        // A standard result gets a summary, sections built from the spec's section list in order,
        // and associated records taken from the item.
        var associatedRecords = _associatedRecordFactory.Create(item.AssociatedRecords);

        return new SearchResult(item, category, searchResultSpec,
            resultSummary, sections, associatedRecords, _loggerFactory.CreateLogger<SearchResult>());
    }

    private IBaseSearchResultInternal CreateImageSearchResult(ImageSearchResultSpec searchResultSpec,
        ResponseItem item, SearchDatabaseCategory category)
    {
        // Image results carry no summary, sections or associated records. They take the item's id,
        // data and alerts, plus an RMS flag derived from the category.
        var isRmsResult = category.IsRms();

        // Data that is not a JToken is passed on as null.
        return new ImageSearchResult(_loggerFactory.CreateLogger<ImageSearchResult>(), item.Id, item.Data as JToken, isRmsResult, item.Alerts,
            searchResultSpec, _pathUtils);
    }
}
