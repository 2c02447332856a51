/*
 * Reads a response's header category, treating a missing header as null, and maps it through the
 * header-category extension, so a headerless response gives Users.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Extensions;

public static class SearchResponseExtensions
{
    public static SearchDatabaseCategory ToSearchDatabaseCategory(this SearchResponse searchResponse)
    {
        return (searchResponse.Header?.Category).ToSearchDatabaseCategory();
    }
}
