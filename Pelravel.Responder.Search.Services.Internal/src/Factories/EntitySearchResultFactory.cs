/*
 * Builds a search result for one entity search hit. It looks up the configured search for the
 * hit's master entity, then the result spec that search points to. Only when that spec is a
 * StandardSearchResultSpec does it assemble a SearchResult from a summary, sections and the hit's
 * alerts, and then load its values. A non-standard spec, or any exception during lookup,
 * construction or loading, yields null, and the exception is logged rather than propagated.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Factories;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public class EntitySearchResultFactory(
    ILogger<EntitySearchResultFactory> logger,
    ISpecService specService,
    ISearchResultSummaryFactory searchResultSummaryFactory,
    ISectionFactory sectionFactory,
    ILoggerFactory loggerFactory) : IEntitySearchResultFactory
{
    private readonly ILogger<EntitySearchResultFactory> _logger = logger;
    private readonly ISpecService _specService = specService;
    private readonly ISearchResultSummaryFactory _searchResultSummaryFactory = searchResultSummaryFactory;

    private readonly ISectionFactory _sectionFactory = sectionFactory;
    private readonly ILoggerFactory _loggerFactory = loggerFactory;

    public ISearchResult CreateSearchResult(IEntitySearchResult result)
    {
        try
        {
            var spec = _specService.AvailableSpec;
            // Both lookups go through indexers on the spec, so any exception they raise is caught
            // below and turns into a null result.
            var search = spec.RmsSearches[result.MasterEntity];
            if (spec.SearchResults[search.Result] is StandardSearchResultSpec standardSpec)
            {
                var searchResult = CreateStandardSearchResult(standardSpec, result);
                // Values are loaded inside the try block, so a failure while loading is also
                // logged and returns null instead of reaching the caller.
                searchResult.LoadValues();
                return searchResult;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error creating entity search summary");
        }

        // Reached on error or when the result spec is not a StandardSearchResultSpec, so callers
        // must handle null.
        return null;
    }

    private SearchResult CreateStandardSearchResult(StandardSearchResultSpec resultSpec,
        IEntitySearchResult result)
    {
        // The summary and sections are built from the spec alone; the hit's data reaches them
        // later, through LoadValues.
        var summary = _searchResultSummaryFactory.CreateSearchResultSummary(resultSpec.Summary);
        var sections = resultSpec.Sections.Select(section => _sectionFactory.CreateSection(section)).ToList();

        var alerts = result.Alerts.Select(CreateAlert).ToList();

        // The as-cast passes null as the data when result.Data is not a JToken, instead of
        // throwing.
        return new SearchResult(result.Id, result.Data as JToken, alerts, result.IsRmsResult, resultSpec,
            summary, sections, _loggerFactory.CreateLogger<SearchResult>());
    }

    /// <summary>
    /// Copies only Id, Level and AdditionalInformation into the generated gateway Alert type that
    /// SearchResult takes.
    /// </summary>
    private static Pelravel.Responder.Core.GatewayClients.Generated.Search.Alert CreateAlert(
        IEntityAlert entityAlert)
    {
        return new Pelravel.Responder.Core.GatewayClients.Generated.Search.Alert
        {
            Id = entityAlert.Id,
            Level = entityAlert.Level,
            AdditionalInformation = entityAlert.AdditionalInformation
        };
    }
}
