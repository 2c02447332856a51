/*
 * Maps a nullable gateway header category onto the local search database category.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Models;
using static Pelravel.Responder.Core.GatewayClients.Generated.Search.HeaderCategory;
using static Pelravel.Responder.Search.Services.Models.SearchDatabaseCategory;

namespace Pelravel.Responder.Search.Services.Internal.Extensions;

public static class HeaderCategoryExtensions
{
    public static SearchDatabaseCategory ToSearchDatabaseCategory(this HeaderCategory? category)
    {
        // Both cache-record kinds give Records, and Unknown and Users give People. Anything else,
        // including a null category, falls through to the database Users category.
        return category switch
        {
            CacheRecords or SecureCacheRecords => Records,
            Unknown or HeaderCategory.Users => People,
            _ => SearchDatabaseCategory.Users,
        };
    }
}
