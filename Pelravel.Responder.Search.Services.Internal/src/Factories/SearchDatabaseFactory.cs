/*
 * Creates the database entries of a search, one per result source. Each entry gets a display label
 * taken from the spec's result-source label for its category and source name.
 */
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories
{
    public class SearchDatabaseFactory : ISearchDatabaseFactory
    {
        private readonly ISpecService _specService;

        public SearchDatabaseFactory(ISpecService specService)
        {
            _specService = specService;
        }
        
        public ISearchDatabaseInternal CreateDatabase(ISearchInternal search, SearchDatabaseCategory category, string sourceName)
        {
            // The category is mapped to the spec's search category before the lookup. If the spec
            // gives no label for source "X", the label falls back to "X" itself.
            var label = _specService.AvailableSpec.GetSearchResultSourceLabel(category.ToSearchCategory(), sourceName) ?? sourceName;
            return new SearchDatabase(search, sourceName, label, category);
        }
    }
}
