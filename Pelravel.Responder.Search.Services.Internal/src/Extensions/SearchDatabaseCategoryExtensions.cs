/*
 * Converts local database categories to configuration search categories and tests for the records
 * category.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Extensions;

public static class SearchDatabaseCategoryExtensions
{
    public static SearchCategory ToSearchCategory(this SearchDatabaseCategory category)
    {
        // Only Records maps to the Records search category; People, Users and any other value map
        // to People.
        return category switch
        {
            SearchDatabaseCategory.People => SearchCategory.People,
            SearchDatabaseCategory.Records => SearchCategory.Records,
            SearchDatabaseCategory.Users => SearchCategory.People,
            _ => SearchCategory.People,
        };
    }

    /// <summary>
    /// True only for the Records category.
    /// </summary>
    public static bool IsRms(this SearchDatabaseCategory category)
    {
        return category == SearchDatabaseCategory.Records;
    }
}
