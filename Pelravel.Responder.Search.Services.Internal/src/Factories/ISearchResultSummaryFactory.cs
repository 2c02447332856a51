/*
 * Builds an internal result summary from a configured SearchResultSummarySpec; its values can then
 * be filled from JSON through ISearchResultSummaryInternal.LoadValues.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary;
using Pelravel.Responder.Search.Services.Internal.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public interface ISearchResultSummaryFactory
{
    /// <summary>
    ///     Creates the search result summary.
    /// </summary>
    /// <returns>The search result summary.</returns>
    ISearchResultSummaryInternal CreateSearchResultSummary(SearchResultSummarySpec spec);
}
