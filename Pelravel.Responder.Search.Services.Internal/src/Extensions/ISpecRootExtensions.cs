/*
 * Finds the search result spec for a database category and model type in two steps. First it finds
 * a mapping whose category and model match, then it looks up the result that mapping names in the
 * spec's results dictionary.
 */
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Extensions;

public static class ISpecRootExtensions
{
    public static SearchResultSpec? GetSearchResultSpec(this ISpecRoot spec, SearchDatabaseCategory category, string type)
    {
        // If several mappings match, only the first is used.
        var resultMapping = spec.SearchResultMappings.FirstOrDefault(mapping =>
            mapping.Category == category.ToSearchCategory() && mapping.Model == type);

        // Null is returned both when no mapping matches and when the mapped result name is absent
        // from the dictionary.
        if (resultMapping == null || !spec.SearchResults.TryGetValue(resultMapping.Result, out var searchResultSpec))
        {
            return null;
        }

        return searchResultSpec;
    }
}
