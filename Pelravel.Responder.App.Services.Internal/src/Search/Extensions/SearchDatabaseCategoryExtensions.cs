/*
 * Converts database categories to configuration search categories and tests for records searches.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class SearchDatabaseCategoryExtensions
{
    /// <summary>
    /// Only Rms has its own counterpart, Rms. CommonQuery, Other and any other value all become
    /// CommonQuery, so they share the result mappings configured under CommonQuery.
    /// </summary>
    public static SearchCategory ToSearchCategory(this SearchDatabaseCategory category) => 
        category switch
        {
            SearchDatabaseCategory.CommonQuery => SearchCategory.CommonQuery,
            SearchDatabaseCategory.Rms => SearchCategory.Rms,
            _ => SearchCategory.CommonQuery
        };

    public static bool IsRms(this SearchDatabaseCategory category) => 
        category == SearchDatabaseCategory.Rms;
}
