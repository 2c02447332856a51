/*
 * Turns an entity search result into a displayable search result, using the current spec to pick
 * its layout. IsDisplayableEntity and CreateSearchResult both consult the spec's RmsSearches map,
 * keyed by master entity. CreateSearchResult then follows that entry's Result key into
 * SearchResults. Only standard result specs are built here: the summary, sections and associated
 * records come from their own factories, alerts are copied one by one, and the finished result
 * loads its values before it is returned.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

/// <inheritdoc />
public class EntitySearchResultFactory : IEntitySearchResultFactory
{
    private readonly ILogger<EntitySearchResultFactory> _logger;
    private readonly ISpecService _specService;
    private readonly ISearchResultSummaryFactory _searchResultSummaryFactory;
    private readonly ISectionFactory _sectionFactory;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IAssociatedRecordFactory _associatedRecordFactory;

    public EntitySearchResultFactory(ILogger<EntitySearchResultFactory> logger,
        ISpecService specService,
        ISearchResultSummaryFactory searchResultSummaryFactory,
        ISectionFactory sectionFactory,
        ILoggerFactory loggerFactory,
        IAssociatedRecordFactory associatedRecordFactory)
    {
        _logger = logger;
        _specService = specService;
        _searchResultSummaryFactory = searchResultSummaryFactory;
        _sectionFactory = sectionFactory;
        _loggerFactory = loggerFactory;
        _associatedRecordFactory = associatedRecordFactory;
    }

    /// <summary>
    /// A null entity is never displayable. Otherwise the answer is whether the spec has an
    /// RmsSearches entry for it, which is the same entry CreateSearchResult indexes.
    /// </summary>
    public bool IsDisplayableEntity(MasterEntity? masterEntity)
    {
        if (!masterEntity.HasValue) return false;

        var spec = _specService.AvailableSpec;
        return spec.RmsSearches.ContainsKey(masterEntity.Value);
    }

    public ISearchResult? CreateSearchResult(IEntitySearchResult result)
    {
        try
        {
            var availableSpec = _specService.AvailableSpec;
            // Indexing throws if the entity or its result key is absent from the spec, and the
            // catch below turns that into a logged error and a null return.
            var ms = availableSpec.RmsSearches[result.MasterEntity];
            var resultSpec = availableSpec.SearchResults[ms.Result];

            // Any other result spec type falls through to the null return without a log entry.
            if (resultSpec is StandardSearchResultSpec standardSpec)
            {
                var searchResult = CreateStandardSearchResult(standardSpec, result);
                // LoadValues runs on the fully constructed result, after its summary, sections,
                // alerts and associated records have been passed in.
                searchResult.LoadValues();
                return searchResult;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error creating entity search summary");
        }

        return null;
    }

    private SearchResult CreateStandardSearchResult(StandardSearchResultSpec resultSpec, IEntitySearchResult result)
    {
        var resultSummary = _searchResultSummaryFactory.CreateSearchResultSummary(resultSpec.Summary);
        var sections = resultSpec.Sections
            .Select(section => _sectionFactory.CreateSection(section))
            .ToList();
        var alerts = result.Alerts
            .Select(CreateAlert)
            .ToList();
        var associatedRecords = _associatedRecordFactory.Create(result.AssociatedRecordsDtos);

        // A Data value that is not a JToken becomes null here rather than throwing.
        return new SearchResult(result.Id, result.Data as JToken, alerts, result.IsRmsResult,
            resultSpec, resultSummary, sections, associatedRecords, _loggerFactory.CreateLogger<SearchResult>());
    }

    /// <summary>
    /// Copies only Id, Level and AdditionalInformation from the entity alert into a new Alert.
    /// </summary>
    private static Alert CreateAlert(IEntityAlert entityAlert) =>
        new()
        {
            Id = entityAlert.Id,
            Level = entityAlert.Level,
            AdditionalInformation = entityAlert.AdditionalInformation
        };
}
