/*
 * Converts database categories to configuration search categories and tests for records searches.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class SearchDatabaseCategoryExtensions
{
    /// <summary>
    /// Only Rms has its own counterpart, WantedCategory. None, Nlets and any other value all become
    /// None, so they share the result mappings configured under None.
    /// </summary>
    public static SearchCategory ToSearchCategory(this SearchDatabaseCategory category) => 
        category switch
        {
            SearchDatabaseCategory.None => SearchCategory.None,
            SearchDatabaseCategory.Rms => SearchCategory.WantedCategory,
            _ => SearchCategory.None
        };

    public static bool IsRms(this SearchDatabaseCategory category) => 
        category == SearchDatabaseCategory.Rms;
}
