/*
 * Builds an internal search result summary model from its configured summary spec.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public interface ISearchResultSummaryFactory
{
    ISearchResultSummaryInternal CreateSearchResultSummary(SearchResultSummarySpec spec);        
}
