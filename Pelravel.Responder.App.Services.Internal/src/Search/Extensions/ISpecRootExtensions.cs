/*
 * Finds the configured result layout for a search result from its category and model type.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class ISpecRootExtensions
{
    /// <summary>
    /// Takes the first mapping whose category equals category.ToSearchCategory() and whose model
    /// equals type, then looks up its Result key. Returns null when no mapping matches or the key
    /// is absent.
    /// </summary>
    public static SearchResultSpec? GetSearchResultSpec(this ISpecRoot spec, SearchDatabaseCategory category, string type)
    {
        var searchResultMapping = spec.SearchResultMappings.FirstOrDefault(mapping => mapping.Category == category.ToSearchCategory() && mapping.Model == type);
        return searchResultMapping != null && spec.SearchResults.TryGetValue(searchResultMapping.Result, out var searchResultConfig)
            ? searchResultConfig
            : null;
    }
}
