/*
 * Creates the search database objects for one search, pairing each source name with a display
 * label looked up in the spec under the category's search category. When the spec has no label for
 * that source, the raw source name is used as the label.
 */
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public class SearchDatabaseFactory : ISearchDatabaseFactory
{
    private readonly ISpecService _specService;

    public SearchDatabaseFactory(ISpecService specService)
    {
        _specService = specService;
    }

    public ISearchDatabaseInternal CreateDatabase(ISearchInternal search, SearchDatabaseCategory category, string sourceName)
    {
        var spec = _specService.AvailableSpec;
        var sourceLabel = spec.GetSearchResultSourceLabel(category.ToSearchCategory(), sourceName) ?? sourceName;
        return new SearchDatabase(search, sourceName, sourceLabel, category);
    }
}
